namespace LocalizationResourceManager.Maui;

/// <summary>
/// {loc:Translate Key} or {loc:Translate Text=Key}: the localized string, updated when the culture
/// changes.
/// </summary>
[ContentProperty(nameof(Text)), AcceptEmptyServiceProvider]
public class TranslateExtension : IMarkupExtension<BindingBase>
{
    public string Text { get; set; } = string.Empty;

    public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
        new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
