/*
 * News item whose date, title, picture and text are all kept as plain strings; the date is not
 * parsed.
 */
namespace Tyrant.Data;

public class NewsUpdate : GameModel
{
    public NewsUpdate()
    {
    }

    public string Date { get; set; }

    public string Title { get; set; }

    public string Picture { get; set; }

    public string Text { get; set; }

    public override string ToString()
    {
        return string.Format("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", Date, Title, Picture, Text);
    }
}
