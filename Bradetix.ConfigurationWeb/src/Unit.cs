/*
 * Holds a UnitId as an observable value that prints as a unit abbreviation and compares equal to
 * any Unit with the same UnitId. PropertyChanged is raised only between EndInit and the next
 * BeginInit, and EndInit itself announces UnitId once.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Bradetix.ConfigurationWeb
{
  public class Unit : INotifyPropertyChanged
  {
    /// <summary>
    /// The enum's numeric value indexes s_DisplayText, so the array order must follow UnitId order;
    /// units_invalid prints as an empty string.
    /// </summary>
    public override string ToString()
    {
      if (m_unitId != UnitId.units_invalid)
        return s_DisplayText[(int)m_unitId];
      else
        return "";
    }

    private UnitId m_unitId = UnitId.units_invalid;

    public UnitId UnitId
    {
      get { return m_unitId; }
      set 
      {
        if (value != m_unitId)
        {
          m_unitId = value;
          NotifyPropertyChanged("UnitId");
        }
      }
    }
  
    public Unit(UnitId unitId) 
    {
      m_unitId = unitId;
    }

    /// <summary>
    /// Distinct Unit objects with matching UnitId are equal; null or any non-Unit object is
    /// unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;
      Unit otherUnit = obj as Unit;
      if (otherUnit == null)
        return false;
      else
        return UnitId == otherUnit.UnitId;
    }

    public override int GetHashCode()
    {
      // Equal units, those with one UnitId, give one hash code.
      return UnitId.GetHashCode();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Starts false, so a newly constructed Unit raises no PropertyChanged until EndInit runs.
    /// </summary>
    private bool m_isInitialized = false;

    private static string[] s_DisplayText = new string[]{"mbar", "bar", "inH2O", "cmH2O", "psi", "Torr", "inHg", "mmHg", "hPa", "kPa", "l/min", "ml/min", "cfm", "l/s", "ml/s", "°C", "K", "°F", "%", "ml", "l", "cf", "b/min", "Hz", "s", "ml/mbar", "l/mbar", "ml/cmH2O", "l/cmH2O", "V", "raw", "-"};

    public void BeginInit()
    {
      m_isInitialized = false;
    }

    public void EndInit()
    {
      m_isInitialized = true;
      NotifyPropertyChanged("UnitId");
    }

    private void NotifyPropertyChanged(String info)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if ((m_isInitialized) && (handler != null))
      {
        handler(this, new PropertyChangedEventArgs(info));
      }
    }
 
  }

}
