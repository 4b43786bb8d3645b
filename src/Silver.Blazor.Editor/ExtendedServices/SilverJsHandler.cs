/*
 * Wraps IJSRuntime so components can ask the browser for a confirm dialog, read and write cookies,
 * and scroll an element into view. Each method awaits a single interop call and passes its
 * arguments through.
 */
using Microsoft.JSInterop;

namespace Silver.Blazor.ExtendedServices
{
    /// <summary>The browser calls the editor makes: confirm, cookies and scrolling (wwwroot/js/silver.js).</summary>
    public interface ISilverJsHandler
    {
        Task<bool> Confirm(string message);
        Task<string> GetCookie(string name);
        Task SetCookie(string name, string value);
        Task ScrollIntoView(string elementId);
    }

    public class SilverJsHandler : ISilverJsHandler
    {
        private readonly IJSRuntime js;

        public SilverJsHandler(IJSRuntime js)
        {
            this.js = js;
        }

        /// <summary>
        /// Uses the browser's built-in window.confirm, so it needs no site script; it returns true
        /// for OK and false for Cancel.
        /// </summary>
        public async Task<bool> Confirm(string message) => await js.InvokeAsync<bool>("confirm", message);

        /// <summary>
        /// These calls need the silverJs object loaded on the page, or the interop call ends in a
        /// JSException.
        /// </summary>
        public async Task<string> GetCookie(string name) => await js.InvokeAsync<string>("silverJs.getCookie", name);

        public async Task SetCookie(string name, string value) => await js.InvokeVoidAsync("silverJs.setCookie", name, value);

        public async Task ScrollIntoView(string elementId) => await js.InvokeVoidAsync("silverJs.scrollIntoView", elementId);
    }
}
