/*
 * Reports whether the app is running inside a visual designer. The answer is worked out on the
 * first read of DesignTime and cached after that.
 */
using System.Windows;
using System.ComponentModel;

namespace Bradetix.ProfileEditor
{
    public class DesignTimeEnvironment
    {
        private static bool? m_designTime = null;

        public static bool DesignTime
        {
            get
            {
                if (!m_designTime.HasValue)
                {
                    // With no RootVisual yet, false is cached and never rechecked.
                    if (Application.Current.RootVisual != null)
                        m_designTime = DesignerProperties.GetIsInDesignMode(Application.Current.RootVisual);
                    else
                        m_designTime = false;
                }
                return m_designTime.Value;
            }
        }
    }
}
