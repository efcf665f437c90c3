using System;




using Welvirel.Base.Remoting.Interfaces;
using Welvirel.Base.Util; 


// .. Diese Klasse ist die Model-Klasse im MVVM-Design-Pattern. 


namespace Bradetix.ConfigurationWeb.Model
{
    /// <summary>
    /// Klasse für Anwendungsmodell
    /// </summary>
    internal class ApplicationModel
    {
       
       
        #region Attributes
        // .. Hier können Attribute definiert werden, die für die gesamte Anwendung
        // .. zur Verfügung stehen sollen. diese Atribute mit [ThreadStatic] kennzeichnen.
        // .. Man erhält eine eigene Instanz dieser Klasse für jeden Thread. 
       
        [ThreadStatic]
        private static ApplicationModel s_instance = null;

        // .. Bestehende Verbindung zum Server 
        RemotingServiceIfc m_remotingService = null; 



        #endregion

        #region Properties
        // .. Hier können properties definiert werden.

        public bool ShowEngineeringValues { get; private set; }

        public RemotingServiceIfc RemotingService
        {
            get { return m_remotingService; }
            set { m_remotingService = value; }
        }


        #endregion

        #region singleton pattern
        static ApplicationModel()
        {
            // alles wird in der Instanz-Eigenschaft gemacht
        }

        /// <summary>
        /// Lazily creates one instance per thread, because the backing field is thread-static. No
        /// lock is needed, since other threads never see this field.
        /// </summary>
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
        /// Clears only the calling thread's instance. The next Instance access creates a fresh one,
        /// with RemotingService null and ShowEngineeringValues false.
        /// </summary>
        public static void ReleaseInstance()
        {
            s_instance = null; 
        }

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private ApplicationModel()
        {
        }

        #endregion

    }



}
