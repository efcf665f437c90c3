/*
 * Builds one MeasurementData for each ValueId-backed quantity and files the same objects into
 * several lists: sensor values, three respiratory groups (time, volume and pressure), a chart list
 * and a combined list. The lists share instances, so the Flow in the sensor list and the Flow in
 * the chart list are one object, and whatever happens to it shows through every list holding it.
 * Each bulk method (resetting, sizing or loading the chart buffer, pausing updates) walks only
 * m_listAllValues, so membership in that list decides what the bulk calls reach. RawDpFlow joins
 * the lists only when ShowEngineeringValues is true at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bradetix.ProfileEditor.Model
{    
    public class DeviceMeasurementDataModel : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Eight sensor items, plus RawDpFlow at the end when engineering values are shown; built
        /// once in the constructor and never rebuilt here.
        /// </summary>
        private List<MeasurementData> m_listSensorValues;
        /// <summary>
        /// Five time items; note that ItoE sits here but is left out of the chart list.
        /// </summary>
        private List<MeasurementData> m_listRespiratoryValuesTime;
        /// <summary>
        /// Seven items, including the peak flows PFInsp and PFExp next to the volumes.
        /// </summary>
        private List<MeasurementData> m_listRespiratoryValuesVolume;
        /// <summary>
        /// Six items; Compliance is grouped with the pressures.
        /// </summary>
        private List<MeasurementData> m_listRespiratoryValuesPressure;
        /// <summary>
        /// Sensor items plus the three respiratory groups minus ItoE: 8 + 4 + 7 + 6 = 25 items, 26
        /// with RawDpFlow.
        /// </summary>
        private List<MeasurementData> m_listAllChartValues;
        /// <summary>
        /// The only list the bulk methods below walk; 26 items, 27 with RawDpFlow, and unlike the
        /// chart list it includes ItoE.
        /// </summary>
        private List<MeasurementData> m_listAllValues; //Combines all the others (without duplikates)

        #endregion

        #region Properties

        /// <summary>
        /// Hands out the list object itself, not a copy; a caller's edits show in later reads but
        /// do not change what the bulk methods reach, since they use m_listAllValues.
        /// </summary>
        public List<MeasurementData> AllChartValuesList
        {
            get { return m_listAllChartValues; }
        }

        public List<MeasurementData> SensorValuesList
        {
            get { return m_listSensorValues; }
        }

        public List<MeasurementData> RespiratoryValuesTimeList
        {
            get { return m_listRespiratoryValuesTime; }
        }

        public List<MeasurementData> RespiratoryValuesVolumeList
        {
            get { return m_listRespiratoryValuesVolume; }
        }

        public List<MeasurementData> RespiratoryValuesPressureList
        {
            get { return m_listRespiratoryValuesPressure; }
        }
       
        /// <summary>
        /// Each item is assigned once in the constructor and the private setters are not used again
        /// in this class; the lists below hold these same references.
        /// </summary>
        public MeasurementData Flow { get; private set; }
        /// <summary>
        /// Always created, but placed in lists only when engineering values are shown; otherwise no
        /// bulk method reaches it.
        /// </summary>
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
        public MeasurementData IPAP { get; private set; }  
       #endregion

        public DeviceMeasurementDataModel()
        {
            // All items must exist before the lists are built, because the lists store these
            // references; building a list first would store null entries.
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
            IPAP = new MeasurementData(new Value(ValueId.VM_InspiratoryPositiveAirwayPressure));
           
            #region SensorValues

            // Order of adds is the order callers see when iterating SensorValuesList, with Flow
            // first.
            m_listSensorValues = new List<MeasurementData>();
            m_listSensorValues.Add(Flow);
            m_listSensorValues.Add(PressureDiff);
            m_listSensorValues.Add(PressureChannel);
            m_listSensorValues.Add(PressureHigh);
            m_listSensorValues.Add(PressureAmbient);
            m_listSensorValues.Add(Temperature);
            m_listSensorValues.Add(Humidity);
            m_listSensorValues.Add(OxygenConcentration);
            
            #endregion SensorValues

            #region RespiratoryValues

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
            m_listRespiratoryValuesPressure.Add(IPAP);

            #endregion RespiratoryValues


            #region AllChartValues

            // Repeats the sensor list and the three respiratory lists in their order, except ItoE,
            // which stays out of the chart list.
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
            m_listAllChartValues.Add(IPAP);


            #endregion AllChartValues

            #region AllValues

            // Same items as the chart list plus ItoE, in a different order; here order only
            // affects the sequence in which bulk calls reach the items.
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
            m_listAllValues.Add(IPAP);

            #endregion AllValuse

            // Read once at construction, so changing the setting later leaves all lists as built;
            // RawDpFlow lands at the tail of these three lists and never in a respiratory list.
            if (ApplicationModel.Instance.ShowEngineeringValues)
            {
                m_listSensorValues.Add(RawDpFlow);
                m_listAllChartValues.Add(RawDpFlow);
                m_listAllValues.Add(RawDpFlow);
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
      
        public void ResetStatistics()
        {
            // Forwards to every item in m_listAllValues, ItoE included; RawDpFlow is reached only
            // if it was listed at construction.
            foreach (var item in m_listAllValues)
            {
                item.ResetStatistics();
            }
        }


        /// <summary>
        /// Same walk as ResetStatistics, but calls each item's ResetAll instead.
        /// </summary>
        public void ResetAll()
        {
            foreach (var item in m_listAllValues)
            {
                item.ResetAll();
            }
        }

        /// <summary>
        /// Hands the same seconds value to every item; no range check happens here, so zero or
        /// negative values reach each item unchanged.
        /// </summary>
        public void SetChartBufferSizeSeconds(int seconds)
        {
            foreach (var measurementItem in m_listAllValues)
            {
                measurementItem.SetChartBufferSizeSeconds(seconds);
            }
        }

        /// <summary>
        /// Both bounds go unchanged to each item; this method does not compare start with end.
        /// </summary>
        public void LoadFromDataBufferIntoChartArea(int startTimeSeconds, int endTimeSeconds)
        {
            foreach (var item in m_listAllValues)
            {
                item.LoadIntoChartBuffer(startTimeSeconds, endTimeSeconds);
            }
        }

        /// <summary>
        /// One flag for all items, so true pauses and false resumes every listed item together.
        /// </summary>
        public void PauseBufferUpdates(bool pause)
        {
            foreach (var item in m_listAllValues)
            {
                item.PauseBufferUpdates(pause);
            }
        }

        /// <summary>
        /// Returns a new list of itemsToAdd copies of value: FillToList(2.5) gives four entries of
        /// 2.5, and a count of 0 or less skips the loop and yields an empty list.
        /// </summary>
        private List<double> FillToList(double value, int itemsToAdd = 4)
        {
            List<double> returnValue = new List<double>();

            for(int i = 0; i < itemsToAdd; i++) 
            {
                returnValue.Add(value);
            }

            return returnValue;
        }
        /// <summary>
        /// Copies nothing and raises only when a handler is attached, avoiding a call on a null
        /// delegate.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
