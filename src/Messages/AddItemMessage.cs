/*
 * Message types: one carries an Item set at construction, two carry no data.
 */
using StudyPlanner.Models;

namespace StudyPlanner.Messages;

public class AddItemMessage
{
    public Item NewItem { get; set; }
    public AddItemMessage(Item item) { NewItem = item; }
}

public class AddSubjectsImportMessage
{
}

public class AddSubjectsManualMessage
{
}
