/*
 * Collects a fixed set of live device measurements into MeasurementData objects, groups them into
 * lists for display, and feeds them from a LiveDataRemoteObject. The constructor creates every
 * measurement and fills six lists that share the same instances. Only then does it subscribe to
 * the remote object's property-changed event. Each "LiveDataRemoteObject" notification pushes one
 * new batch of values into every measurement. The bulk methods (reset, buffer size, chart load,
 * pause) work through m_listAllValues, so what they touch depends on that list and on the
 * engineering flag, which is read once at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Bradetix.ConfigurationWeb.Remoting;

namespace Bradetix.ConfigurationWeb.Model
{
  public class DeviceMeasurementDataModel : INotifyPropertyChanged
  {
    /// <summary>
    /// Source of live values; its PropertyChangedHandler drives every data update of this model.
    /// </summary>
    private LiveDataRemoteObject m_remoteObject;
    /// <summary>
    /// The lists below hold references, not copies: one MeasurementData instance can appear in
    /// several lists, so state changed through one list is seen through the others.
    /// </summary>
    private List<MeasurementData> m_listSensorValues;
    private List<MeasurementData> m_listRespiratoryValuesTime;
    private List<MeasurementData> m_listRespiratoryValuesVolume;
    private List<MeasurementData> m_listRespiratoryValuesPressure;
    /// <summary>
    /// Chart list: every measurement except ItoE, plus RawDpFlow when engineering values are shown.
    /// </summary>
    private List<MeasurementData> m_listAllChartValues;
    /// <summary>
    /// Master list used by all bulk operations. It holds every measurement including ItoE, and
    /// RawDpFlow only when engineering values are shown. A measurement missing from it still
    /// receives data but is never reset, resized, reloaded or paused.
    /// </summary>
    private List<MeasurementData> m_listAllValues;

    public event PropertyChangedEventHandler PropertyChanged;

    public List<MeasurementData> AllChartValuesList { get { return m_listAllChartValues; } }
    public List<MeasurementData> SensorValuesList { get { return m_listSensorValues; } }
    public List<MeasurementData> RespiratoryValuesTimeList { get { return m_listRespiratoryValuesTime; } }
    public List<MeasurementData> RespiratoryValuesVolumeList { get { return m_listRespiratoryValuesVolume; } }
    public List<MeasurementData> RespiratoryValuesPressureList { get { return m_listRespiratoryValuesPressure; } }

    /// <summary>
    /// Each measurement property is set once in the constructor and never replaced, so the
    /// references held by the lists stay valid for the model's lifetime.
    /// </summary>
    public MeasurementData Flow { get; private set; }
    public MeasurementData RawDpFlow { get; private set; }
    public MeasurementData PressureDiff { get; private set; }
    public MeasurementData PressureChannel { get; private set; }
    public MeasurementData PressureHigh { get; private set; }
    public MeasurementData PressureAmbient { get; private set; }
    public MeasurementData Temperature { get; private set; }
    public MeasurementData Humidity { get; private set; }
    public MeasurementData OxygenConcentration { get; private set; }
    public MeasurementData Volume { get; private set; }
    public MeasurementData Ti { get; private set; }
    public MeasurementData Te { get; private set; }
    public MeasurementData ItoE { get; private set; }
    public MeasurementData Rate { get; private set; }
    public MeasurementData Vti { get; private set; }
    public MeasurementData Vte { get; private set; }
    public MeasurementData Vi { get; private set; }
    public MeasurementData Ve { get; private set; }
    public MeasurementData PPeak { get; private set; }
    public MeasurementData PMean { get; private set; }
    public MeasurementData Peep { get; private set; }
    public MeasurementData TitoTcyc { get; private set; }
    public MeasurementData PFInsp { get; private set; }
    public MeasurementData PFExp { get; private set; }
    public MeasurementData PPlateau { get; private set; }
    public MeasurementData Compliance { get; private set; }
    public MeasurementData Ipap { get; private set; }

    public DeviceMeasurementDataModel(LiveDataRemoteObject remoteObject)
    {
      m_remoteObject = remoteObject;

      // Each measurement is bound to its ValueId here, but the remote field that feeds it is
      // chosen separately in OnDevicePropertyChanged; both places must be kept in step when adding
      // or renaming a value.
      Flow = new MeasurementData(new Value(ValueId.VM_Flow));
      RawDpFlow = new MeasurementData(new Value(ValueId.VM_RawPressureDiffFlow));
      PressureDiff = new MeasurementData(new Value(ValueId.VM_PressureDiff));
      PressureChannel = new MeasurementData(new Value(ValueId.VM_PressureFlowChannel));
      PressureHigh = new MeasurementData(new Value(ValueId.VM_HighPressure));
      PressureAmbient = new MeasurementData(new Value(ValueId.VM_PressureAmbient));
      Temperature = new MeasurementData(new Value(ValueId.VM_Temperature));
      Humidity = new MeasurementData(new Value(ValueId.VM_Humidity));
      OxygenConcentration = new MeasurementData(new Value(ValueId.VM_Oxygen));
      Volume = new MeasurementData(new Value(ValueId.VM_Volume));
      Ti = new MeasurementData(new Value(ValueId.VM_InspTime));
      Te = new MeasurementData(new Value(ValueId.VM_ExpTime));
      ItoE = new MeasurementData(new Value(ValueId.VM_ITOE));
      Rate = new MeasurementData(new Value(ValueId.VM_BreathRate));
      Vti = new MeasurementData(new Value(ValueId.VM_Vti));
      Vte = new MeasurementData(new Value(ValueId.VM_Vte));
      Vi = new MeasurementData(new Value(ValueId.VM_Vi));
      Ve = new MeasurementData(new Value(ValueId.VM_Ve));
      PPeak = new MeasurementData(new Value(ValueId.VM_PeakPressure));
      PMean = new MeasurementData(new Value(ValueId.VM_MeanPressure));
      Peep = new MeasurementData(new Value(ValueId.VM_PeepOverPCAP));
      TitoTcyc = new MeasurementData(new Value(ValueId.VM_TiOverTcycle));
      PFInsp = new MeasurementData(new Value(ValueId.VM_PeakFlowInsp));
      PFExp = new MeasurementData(new Value(ValueId.VM_PeakFlowExp));
      PPlateau = new MeasurementData(new Value(ValueId.VM_PlateauPressure));
      Compliance = new MeasurementData(new Value(ValueId.VM_Compliance));
      Ipap = new MeasurementData(new Value(ValueId.VM_InspiratoryPositiveAirwayPressure));

      // Sensor group; Volume is not here but in the volume group.
      m_listSensorValues = new List<MeasurementData>();
      m_listSensorValues.Add(Flow);
      m_listSensorValues.Add(PressureDiff);
      m_listSensorValues.Add(PressureChannel);
      m_listSensorValues.Add(PressureHigh);
      m_listSensorValues.Add(PressureAmbient);
      m_listSensorValues.Add(Temperature);
      m_listSensorValues.Add(Humidity);
      m_listSensorValues.Add(OxygenConcentration);

      m_listRespiratoryValuesTime = new List<MeasurementData>();
      m_listRespiratoryValuesTime.Add(Ti);
      m_listRespiratoryValuesTime.Add(Te);
      m_listRespiratoryValuesTime.Add(ItoE);
      m_listRespiratoryValuesTime.Add(Rate);
      m_listRespiratoryValuesTime.Add(TitoTcyc);

      m_listRespiratoryValuesVolume = new List<MeasurementData>();
      m_listRespiratoryValuesVolume.Add(Vti);
      m_listRespiratoryValuesVolume.Add(Vte);
      m_listRespiratoryValuesVolume.Add(Volume);
      m_listRespiratoryValuesVolume.Add(Vi);
      m_listRespiratoryValuesVolume.Add(Ve);
      m_listRespiratoryValuesVolume.Add(PFInsp);
      m_listRespiratoryValuesVolume.Add(PFExp);

      m_listRespiratoryValuesPressure = new List<MeasurementData>();
      m_listRespiratoryValuesPressure.Add(PPeak);
      m_listRespiratoryValuesPressure.Add(PMean);
      m_listRespiratoryValuesPressure.Add(Peep);
      m_listRespiratoryValuesPressure.Add(PPlateau);
      m_listRespiratoryValuesPressure.Add(Compliance);
      m_listRespiratoryValuesPressure.Add(Ipap);

      m_listAllChartValues = new List<MeasurementData>();
      m_listAllChartValues.Add(Flow);
      m_listAllChartValues.Add(PressureDiff);
      m_listAllChartValues.Add(PressureChannel);
      m_listAllChartValues.Add(PressureHigh);
      m_listAllChartValues.Add(PressureAmbient);
      m_listAllChartValues.Add(Temperature);
      m_listAllChartValues.Add(Humidity);
      m_listAllChartValues.Add(OxygenConcentration);
      m_listAllChartValues.Add(Ti);
      m_listAllChartValues.Add(Te);
      m_listAllChartValues.Add(Rate);
      m_listAllChartValues.Add(TitoTcyc);
      m_listAllChartValues.Add(Vti);
      m_listAllChartValues.Add(Vte);
      m_listAllChartValues.Add(Volume);
      m_listAllChartValues.Add(Vi);
      m_listAllChartValues.Add(Ve);
      m_listAllChartValues.Add(PFInsp);
      m_listAllChartValues.Add(PFExp);
      m_listAllChartValues.Add(PPeak);
      m_listAllChartValues.Add(PMean);
      m_listAllChartValues.Add(Peep);
      m_listAllChartValues.Add(PPlateau);
      m_listAllChartValues.Add(Compliance);
      m_listAllChartValues.Add(Ipap);

      m_listAllValues = new List<MeasurementData>();
      m_listAllValues.Add(Flow);
      m_listAllValues.Add(PressureDiff);
      m_listAllValues.Add(PressureChannel);
      m_listAllValues.Add(PressureHigh);
      m_listAllValues.Add(PressureAmbient);
      m_listAllValues.Add(Temperature);
      m_listAllValues.Add(Humidity);
      m_listAllValues.Add(OxygenConcentration);
      m_listAllValues.Add(Volume);
      m_listAllValues.Add(Ti);
      m_listAllValues.Add(Te);
      m_listAllValues.Add(ItoE);
      m_listAllValues.Add(Rate);
      m_listAllValues.Add(Vti);
      m_listAllValues.Add(Vte);
      m_listAllValues.Add(Vi);
      m_listAllValues.Add(Ve);
      m_listAllValues.Add(PPeak);
      m_listAllValues.Add(PMean);
      m_listAllValues.Add(Peep);
      m_listAllValues.Add(TitoTcyc);
      m_listAllValues.Add(PFInsp);
      m_listAllValues.Add(PFExp);
      m_listAllValues.Add(PPlateau);
      m_listAllValues.Add(Compliance);
      m_listAllValues.Add(Ipap);

      // The flag is read only once, here: RawDpFlow is appended at the end of three lists, and
      // changing the flag later does not alter them. RawDpFlow is still created and fed with data
      // either way.
      if(ApplicationModel.Instance.ShowEngineeringValues)
      {
        m_listSensorValues.Add(RawDpFlow);
        m_listAllChartValues.Add(RawDpFlow);
        m_listAllValues.Add(RawDpFlow);
      }

      // Subscribed last so that no notification can reach the handler before every measurement and
      // list exists.
      m_remoteObject.PropertyChangedHandler.PropertyChanged += OnDevicePropertyChanged;
    }

    /// <summary>
    /// Each bulk operation walks m_listAllValues in list order and calls the same-named operation
    /// on every measurement in it; the list is never empty because the constructor fills it.
    /// </summary>
    public void ResetStatistics()
    {
      foreach(var measure in m_listAllValues)
        measure.ResetStatistics();
    }

    public void ResetAll()
    {
      foreach(var measure in m_listAllValues)
        measure.ResetAll();
    }

    /// <summary>
    /// The seconds value is forwarded unchanged to every measurement in the master list.
    /// </summary>
    public void SetChartBufferSizeSeconds(int seconds)
    {
      foreach(var measure in m_listAllValues)
        measure.SetChartBufferSizeSeconds(seconds);
    }

    /// <summary>
    /// The time window is passed unchanged to each measurement's LoadIntoChartBuffer; no range
    /// check happens at this level, so the rules for start and end are those of MeasurementData.
    /// </summary>
    public void LoadFromDataBufferIntoChartArea(int startTimeSeconds, int endTimeSeconds)
    {
      foreach(var measure in m_listAllValues)
        measure.LoadIntoChartBuffer(startTimeSeconds, endTimeSeconds);
    }

    /// <summary>
    /// The same flag goes to every measurement, so all series in the master list pause or resume
    /// together.
    /// </summary>
    public void PauseBufferUpdates(bool pause)
    {
      foreach(var measure in m_listAllValues)
        measure.PauseBufferUpdates(pause);
    }

    /// <summary>
    /// Reacts only to the "LiveDataRemoteObject" property name and ignores any other. For that name
    /// it appends one batch to each measurement. The first five remote values go to AddRange as
    /// they are. Every other remote value is a single reading that FillToList expands into four
    /// equal entries.
    /// </summary>
    private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch(e.PropertyName)
      {
        case "LiveDataRemoteObject":
          Flow.AddRange(m_remoteObject.Flow);
          RawDpFlow.AddRange(m_remoteObject.RawDpFlow);
          PressureDiff.AddRange(m_remoteObject.PressureDiff);
          PressureChannel.AddRange(m_remoteObject.PressureChannel);
          PressureHigh.AddRange(m_remoteObject.PressureHigh);
          PressureAmbient.AddRange(FillToList(m_remoteObject.PressureAmbient));
          Temperature.AddRange(FillToList(m_remoteObject.Temperature));
          Humidity.AddRange(FillToList(m_remoteObject.Humidity));
          // Read on every update rather than at construction, so a change of the option takes
          // effect with the next batch. When the option is disabled, four NaN entries are appended
          // so the oxygen series still advances alongside the others.
          if(DeviceModel.Instance.DeviceGeneralConfig.OxygenOptionEnabled)
            OxygenConcentration.AddRange(FillToList(m_remoteObject.OxygenConcentration));
          else
            OxygenConcentration.AddRange(FillToList(double.NaN));
          Volume.AddRange(FillToList(m_remoteObject.Volume));
          Ti.AddRange(FillToList(m_remoteObject.Ti));
          Te.AddRange(FillToList(m_remoteObject.Te));
          ItoE.AddRange(FillToList(m_remoteObject.ItoE));
          Rate.AddRange(FillToList(m_remoteObject.Rate));
          Vti.AddRange(FillToList(m_remoteObject.Vti));
          Vte.AddRange(FillToList(m_remoteObject.Vte));
          Vi.AddRange(FillToList(m_remoteObject.Vi));
          Ve.AddRange(FillToList(m_remoteObject.Ve));
          PPeak.AddRange(FillToList(m_remoteObject.PPeak));
          PMean.AddRange(FillToList(m_remoteObject.PMean));
          Peep.AddRange(FillToList(m_remoteObject.Peep));
          TitoTcyc.AddRange(FillToList(m_remoteObject.TitoTcyc));
          PFInsp.AddRange(FillToList(m_remoteObject.PFInsp));
          PFExp.AddRange(FillToList(m_remoteObject.PFExp));
          PPlateau.AddRange(FillToList(m_remoteObject.PPlateau));
          Compliance.AddRange(FillToList(m_remoteObject.Compliance));
          Ipap.AddRange(FillToList(m_remoteObject.Ipap));
          break;
      }
    }

    /// <summary>
    /// Builds a new list holding value itemsToAdd times; with the default 4 and value 21.5 the
    /// result is [21.5, 21.5, 21.5, 21.5]. A zero or negative count yields an empty list because
    /// the loop body never runs.
    /// </summary>
    private List<double> FillToList(double value, int itemsToAdd = 4)
    {
      List<double> result = new List<double>();
      for(int i = 0; i < itemsToAdd; i++)
        result.Add(value);
      return result;
    }

    private void NotifyPropertyChanged(String propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if(null != handler)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
