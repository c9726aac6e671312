/*
 * Holds one custom page's content, keyed by PageKey: title, heading, message, an icon and accent
 * colour, plus optional CustomHtml and CustomCss, with UseDefaultTemplate starting true.
 */
namespace SolmeRex.Panel.Core.Entities;

public class CustomPage : BaseEntity
{
    public string PageKey { get; set; } = string.Empty;

    public string Title { get; set; } = string.Empty;

    public string Heading { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;

    public bool UseDefaultTemplate { get; set; } = true;

    public string? CustomHtml { get; set; }

    public string? CustomCss { get; set; }

    public string Icon { get; set; } = "🌐";

    public string AccentColor { get; set; } = "#00BBFF";

    /// <summary>
    /// Null means no status code is set for this page.
    /// </summary>
    public int? HttpStatusCode { get; set; }

    public bool IsEnabled { get; set; } = true;
}
