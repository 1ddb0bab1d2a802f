/*
 * Contract with one method that plays a system sound.
 */
namespace StudyPlanner.Utils
{
    public interface ISystemSound
    {
        void PlaySystemSound();
    }
}
