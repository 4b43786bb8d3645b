// The Syncfusion navigation types (accordion event args) that BaseEntityPropertyComponent.razor.cs uses unimported.
global using Syncfusion.Blazor.Navigations;
