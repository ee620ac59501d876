/*
 * Contract for a tag identified by a numeric id and a title.
 */
namespace Privezo.Mobile.App.Models;

public interface ITag
{
    int TagId { get; set; }
    string Title { get; set; }
}
