namespace StudyPlanner.Services
{
    // Sender of the events the iOS app raises when it comes to the foreground (Android raises them from its pages)
    public class iOSEventInterface
    {
    }
}
