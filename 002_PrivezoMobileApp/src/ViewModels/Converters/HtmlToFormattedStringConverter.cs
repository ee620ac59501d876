/*
 * Splits the text at each tag match, adding the text between tags as a span styled by whichever
 * b/strong and i/em tags are open at that point.
 */
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace Privezo.Mobile.App.ViewModels.Converters;

/// <summary>
/// Turns simple HTML into spans: b/strong bold, i/em italic, br a line break; other tags are
/// dropped and entities decoded.
/// </summary>
public partial class HtmlToFormattedStringConverter : IValueConverter
{
    [GeneratedRegex(@"<(/?)(\w+)[^>]*>")]
    private static partial Regex HtmlTag();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var formatted = new FormattedString();
        if (value is not string html)
            return formatted;

        // Counts rather than flags, so nested same tags such as <b>a<b>b</b>c</b> keep c bold
        // until the outer tag closes.
        int bold = 0, italic = 0, position = 0;
        foreach (Match tag in HtmlTag().Matches(html))
        {
            AddSpan(html[position..tag.Index]);
            position = tag.Index + tag.Length;
            var delta = tag.Groups[1].Value == "/" ? -1 : 1;
            switch (tag.Groups[2].Value.ToLowerInvariant())
            {
                case "b" or "strong": bold += delta; break;
                case "i" or "em": italic += delta; break;
                case "br": AddSpan("\n"); break;
            }
        }
        AddSpan(html[position..]);
        return formatted;

        // Tags are matched on the raw text before decoding, so an escaped &lt;b&gt; stays literal
        // text; empty pieces between adjacent tags add no span.
        void AddSpan(string text)
        {
            if (text.Length == 0)
                return;
            formatted.Spans.Add(new Span
            {
                Text = WebUtility.HtmlDecode(text),
                FontAttributes = (bold > 0 ? FontAttributes.Bold : FontAttributes.None) | (italic > 0 ? FontAttributes.Italic : FontAttributes.None)
            });
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
