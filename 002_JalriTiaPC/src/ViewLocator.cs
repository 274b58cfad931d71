/*
 * Finds the view for a view model by name: JalriTia.Client.ViewModels.XxxViewModel (or a PC view
 * model) is shown by JalriTia.PC.Views.XxxView. Only BaseViewModel types match, so item classes in
 * the view model namespace keep their own templates.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC;

public class ViewLocator : IDataTemplate
{
    public Control? Build(object? data)
    {
        if (data is null)
            return null;

        string name = data.GetType().Name;
        string viewName = "JalriTia.PC.Views." + name[..^"ViewModel".Length] + "View";
        Type? viewType = typeof(ViewLocator).Assembly.GetType(viewName);
        return viewType is null
            ? new TextBlock { Text = "Not found: " + viewName }
            : (Control)Activator.CreateInstance(viewType)!;
    }

    public bool Match(object? data) => data is BaseViewModel && data.GetType().Name.EndsWith("ViewModel", StringComparison.Ordinal);
}
