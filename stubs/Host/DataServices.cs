// Stand-ins for the test executive's data stores (not available here): the data service keeps data components
// by identifier in memory, and the calibration data service keeps calibration data and finds it again through
// the library's CalibrationDataRequest.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

namespace Agilent.TMDeveloper.Host
{
    public class TmDataService : ITmDataService
    {
        private readonly List<KeyValuePair<string, object>> m_data = new List<KeyValuePair<string, object>>();

        public object GetData(object requestor, string identifier, Type dataType, bool throwException)
        {
            object data = m_data.LastOrDefault(d => d.Key == identifier && dataType.IsInstanceOfType(d.Value)).Value;
            if (data == null && throwException)
            {
                throw new DataComponentNotFoundException("The host has no " + dataType + " named " + identifier + ".", identifier);
            }
            return data;
        }

        public object GetData(object requestor, string identifier, Type dataType)
        {
            return GetData(requestor, identifier, dataType, true);
        }

        public void SetData(object requestor, string identifier, object data)
        {
            RemoveData(requestor, identifier, data.GetType());
            m_data.Add(new KeyValuePair<string, object>(identifier, data));
        }

        public bool RemoveData(object requestor, string identifier, Type dataType)
        {
            return m_data.RemoveAll(d => d.Key == identifier && dataType.IsInstanceOfType(d.Value)) > 0;
        }
    }

    public class CalibrationDataService : ICalibrationDataService
    {
        private readonly List<CalibrationData> m_data = new List<CalibrationData>();

        private static bool IsAMatch(CalibrationDataRequest request, CalibrationData data)
        {
            return request.IsAMatch(data.SubjectOfCalibration, data.Label, data.GetType().FullName, data.TimeStamp, data.Expiration);
        }

        public object GetData(object requestor, CalibrationDataRequest request, bool throwException)
        {
            CalibrationData data = m_data.LastOrDefault(d => IsAMatch(request, d));
            if (data == null && throwException)
            {
                throw new DataComponentNotFoundException("The host has no calibration data for the request.", request);
            }
            return data;
        }

        public object GetData(object requestor, CalibrationDataRequest request)
        {
            return GetData(requestor, request, true);
        }

        public void SetData(object requestor, object calibrationData, StorageFlags flags)
        {
            m_data.Add((CalibrationData)calibrationData);
        }

        public void InvalidateData(object requestor, CalibrationDataRequest request, StorageFlags flags)
        {
            m_data.RemoveAll(d => IsAMatch(request, d));
        }

        public void InvalidateData(object requestor, object calibrationData)
        {
            m_data.Remove((CalibrationData)calibrationData);
        }

        /// <summary>An asset's subject of calibration is its make, model and serial number; any other subject's is its name.</summary>
        public string GenerateSubjectOfCalibrationId(object requestor, object subjectOfCalibration)
        {
            AssetDescriptor asset = subjectOfCalibration as AssetDescriptor;
            if (asset != null && asset.ManufacturerInformation != null)
            {
                return string.Join(",", asset.ManufacturerInformation.Manufacturer, asset.ManufacturerInformation.Model, asset.ManufacturerInformation.Serial);
            }
            System.ComponentModel.IComponent component = subjectOfCalibration as System.ComponentModel.IComponent;
            return component != null && component.Site != null ? component.Site.Name : subjectOfCalibration.ToString();
        }
    }
}
