/*
 * Holds application-wide settings through a lazily created singleton; because the backing field is
 * thread-static, each thread gets its own instance, and ReleaseInstance drops only the calling
 * thread's one.
 */
namespace Bradetix.ProfileEditor.Model
{
    internal class ApplicationModel
    {
        #region Singleton

        [System.ThreadStaticAttribute()]
        private static ApplicationModel s_instance;

        public bool ShowEngineeringValues { get; private set; }

        public static ApplicationModel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ApplicationModel();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// The next Instance read on this thread builds a fresh object.
        /// </summary>
        public static void ReleaseInstance()
        {
            s_instance = null;
        }

        #endregion

        private ApplicationModel()
        {
        }
    }
}
