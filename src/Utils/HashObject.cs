namespace StudyPlanner.Utils;

// What the plan hash is made of: an id and two figures of a subject or study block
public class HashObject
{
    public int id { get; set; }

    public double range { get; set; }

    public double num { get; set; }
}
