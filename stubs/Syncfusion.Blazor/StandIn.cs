// Stand-in for the Syncfusion Blazor root namespace (AnimationEffect) and shared helpers, written from this project's callers.
using System.Collections;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

#pragma warning disable ASP0006 // regions take the caller's sequence number
namespace Syncfusion.Blazor
{
    public enum AnimationEffect { None }

    /// <summary>Helpers shared by the stand-in components (not part of the surface callers use).</summary>
    internal static class StandIn
    {
        /// <summary>Attribute every styled element carries, matching the CssScope of the stand-in's scoped CSS.</summary>
        internal const string Scope = "sf-stub";

        internal static bool IsSimple(object item) => item is null or string || item.GetType().IsPrimitive || item is decimal or Enum;

        /// <summary>The value of a named field (property) of a data item; the item itself for simple items or no field.</summary>
        internal static object Field(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field) || IsSimple(item))
            {
                return item;
            }
            PropertyInfo property = item.GetType().GetProperty(field);
            return property != null ? property.GetValue(item) : null;
        }

        /// <summary>The text shown for a data item: the Text field, else the item itself or its first string property.</summary>
        internal static string Text(object item, string textField)
        {
            if (item == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(textField) || IsSimple(item))
            {
                return Field(item, textField)?.ToString();
            }
            PropertyInfo first = item.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0);
            return first != null ? first.GetValue(item) as string : item.ToString();
        }

        /// <summary>Converts a field value into the value type a component is bound to.</summary>
        internal static T To<T>(object value)
        {
            if (value is T typed)
            {
                return typed;
            }
            if (value == null)
            {
                return default;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target == typeof(string))
            {
                return (T)(object)value.ToString();
            }
            try
            {
                return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException or FormatException or OverflowException)
            {
                return default;
            }
        }

        internal static IEnumerable<object> Items(IEnumerable source) => source == null ? Enumerable.Empty<object>() : source.Cast<object>();

        /// <summary>Takes a caller's handler (e.g. @onchange) out of the captured attributes, so the stand-in can call it from its own handler.</summary>
        internal static object Take(Dictionary<string, object> attributes, string name, out Dictionary<string, object> rest)
        {
            rest = attributes == null ? null : new Dictionary<string, object>(attributes, StringComparer.OrdinalIgnoreCase);
            object handler = null;
            if (rest != null && rest.Remove(name, out handler))
            {
                return handler;
            }
            return null;
        }

        /// <summary>Invokes a captured @oninput/@onchange handler (Razor passes it as an EventCallback&lt;ChangeEventArgs&gt;).</summary>
        internal static Task Fire(object handler, ChangeEventArgs args) =>
            handler is EventCallback<ChangeEventArgs> callback ? callback.InvokeAsync(args) : Task.CompletedTask;

        /// <summary>Renders a component's child content inside a fixed cascading value of the component, so its children find it.</summary>
        internal static void Cascade<T>(RenderTreeBuilder builder, int sequence, T value, RenderFragment childContent)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CascadingValue<T>>(0);
            builder.AddComponentParameter(1, "Value", value);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", childContent);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>Joins CSS classes, leaving out empty ones.</summary>
        internal static string Css(params string[] classes) => string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));
    }
}

namespace Syncfusion.Blazor.Navigations.Internal
{
    /// <summary>Keeps this imported namespace in existence; nothing in it is used.</summary>
    public static class SfNavigationsInternalNamespaceAnchor { }
}

namespace Syncfusion.Blazor.Lists
{
    /// <summary>Keeps this imported namespace in existence; nothing in it is used.</summary>
    public static class SfListsNamespaceAnchor { }
}

namespace Syncfusion.Blazor.Schedule
{
    /// <summary>Keeps this imported namespace in existence; nothing in it is used.</summary>
    public static class SfScheduleNamespaceAnchor { }
}
