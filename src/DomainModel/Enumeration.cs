using System.Collections.Generic;

namespace Torritix.DordeTor.Client.DomainModel
{
    /// <summary>
    /// Result of a device enumeration: the hardware found and the diagnostics catalogue.
    /// </summary>
    public class SystemInformation
    {
        public DeviceListMessage DeviceListMessage { get; set; }

        public DiagsListMessage DiagsListMessage { get; set; }
    }

    /// <summary>
    /// Enumerated hardware; the first entry is the system, with the devices as its children.
    /// </summary>
    public class DeviceListMessage
    {
        public List<Device> Devices { get; set; }
    }

    /// <summary>
    /// One enumerated device and its child devices.
    /// </summary>
    public class Device
    {
        public string DeviceID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string PPID { get; set; }

        public List<string> Capabilities { get; set; }

        public List<Device> Devices { get; set; }
    }

    /// <summary>
    /// The diagnostics catalogue, by category.
    /// </summary>
    public class DiagsListMessage
    {
        public List<DiagCategory> DiagCategories { get; set; }
    }

    /// <summary>
    /// A catalogue category with the devices it can test.
    /// </summary>
    public class DiagCategory
    {
        public string Category { get; set; }

        public string CategoryID { get; set; }

        public List<Devices> Devices { get; set; }
    }

    /// <summary>
    /// A catalogue entry for one device: the scripts that test it.
    /// </summary>
    public class Devices
    {
        public string DeviceID { get; set; }

        public List<Script> Scripts { get; set; }
    }

    /// <summary>
    /// A diagnostic script.
    /// </summary>
    public class Script
    {
        public string Key { get; set; }
    }

    /// <summary>
    /// A category of the merged enumeration result shown to the user.
    /// </summary>
    public class EnumerationDiagCategory
    {
        public string Category { get; set; }

        public string CategoryID { get; set; }

        public List<EnumerationDevices> Devices { get; set; }
    }

    /// <summary>
    /// An enumerated device with the catalogue scripts that test it.
    /// </summary>
    public class EnumerationDevices
    {
        public string DeviceID { get; set; }

        public string Description { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string PPID { get; set; }

        public List<string> Capabilities { get; set; }

        public List<Script> Scripts { get; set; }
    }
}
