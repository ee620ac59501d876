/*
 * Calls the converters and the cache service directly, without the app host. The tests check how
 * simple HTML becomes styled spans, how null, zero and empty inputs map to booleans, and when the
 * cache withholds a stored entry.
 */
using System.Globalization;
using Privezo.Mobile.App.Services;
using Privezo.Mobile.App.ViewModels.Converters;

namespace Privezo.Mobile.App.Tests;

public class RuleTests
{
    [Fact]
    public void Converters_FormatSimpleHtml_AndTestForNothing()
    {
        var html = (FormattedString)new HtmlToFormattedStringConverter()
            .Convert("<p>A <i>quiet</i><br/><b>b&amp;<em>c</em></b></p>", typeof(FormattedString), null, CultureInfo.InvariantCulture);
        // Nested tags combine, so the c inside em inside b is both Bold and Italic; br becomes a
        // newline span and the entity decodes to &.
        Assert.Equal(["A ", "quiet", "\n", "b&", "c"], html.Spans.Select(s => s.Text));
        Assert.Equal([FontAttributes.None, FontAttributes.Italic, FontAttributes.None, FontAttributes.Bold, FontAttributes.Bold | FontAttributes.Italic],
            html.Spans.Select(s => s.FontAttributes));

        var isNullOrZero = new IsNullOrZeroConverter();
        Assert.Equal([true, true, false], new object?[] { null, 0, 3 }.Select(v => isNullOrZero.Convert(v!, typeof(bool), "0", CultureInfo.InvariantCulture)));
        var hasLength = new HasLengthConverter();
        Assert.Equal([false, false, true], new[] { null, "", "a" }.Select(v => hasLength.Convert(v!, typeof(bool), null, CultureInfo.InvariantCulture)));
    }

    [Fact]
    public async Task Cache_GivesNothingOlderThanMaxAgeOrOfAnotherType()
    {
        var cache = new CacheService();
        await cache.Set("key", new List<int> { 1 });
        await Task.Delay(20);

        Assert.Equal([1], await cache.Get<List<int>>("key"));
        // The 20 ms delay makes the entry older than a 1 ms max age, so it is refused. Asking for
        // a different type is also refused.
        Assert.Null(await cache.Get<List<int>>("key", TimeSpan.FromMilliseconds(1)));
        Assert.Null(await cache.Get<List<string>>("key"));
        cache.Clear();
        Assert.Null(await cache.Get<List<int>>("key"));
    }
}
