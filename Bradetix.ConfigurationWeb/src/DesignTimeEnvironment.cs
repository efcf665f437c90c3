/*
 * Reports whether the code runs inside a visual designer by asking the designer properties of the
 * application's root visual on the first read and caching that answer.
 */
using System.ComponentModel;
using System.Windows;

namespace Bradetix.ConfigurationWeb
{
    public class DesignTimeEnvironment
    {
        private static bool? m_designTime = null;

        public static bool DesignTime
        {
            get
            {
                if (m_designTime == null)
                {
                    // With no root visual yet, false is cached, and later reads never ask again.
                    if (Application.Current.RootVisual != null)
                        m_designTime = DesignerProperties.GetIsInDesignMode(Application.Current.RootVisual);
                    else
                        m_designTime = false;
                }
                return (bool)m_designTime;
            }
        }
    }
}
