using System;
using StudyPlanner.Utils;

namespace StudyPlanner
{
    public class SystemSound : ISystemSound
    {
        public void PlaySystemSound()
        {
            Console.Write("\a");
        }
    }
}
