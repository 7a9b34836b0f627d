/*
 * Defines the public enums that callers pass when asking about licenses, and, in the Data
 * namespace, byte-sized enums for the values held inside decoded license records.
 */
using System;
using CaltaTor.MicomTool.License.Data;

namespace CaltaTor.MicomTool.License
{
    /// <summary>
    /// Members take implicit values 0–9, with Any (8) before RH850 (9);
    /// LicenseLibrary.GetLicenseStrings treats Any as every device.
    /// </summary>
    public enum CompliantDevice
    {
        None,
        Microcontrollers78K0,
        Microcontrollers78K0S,
        Microcontrollers78K0R,
        MicrocontrollersRL78,
        MicrocontrollersR8C,
        MicrocontrollersRX,
        MicrocontrollersV850,
        Any,
        MicrocontrollersRH850,
    }

    public enum LicenseType
    {
        None,
        Free,
        Standard,
        Advanced,
        Standard2
    }

    public enum RegionCode
    {
        Unknown,
        Japan,
        America,
        Europe,
        China,
        Taiwan,
        Singapore,
        Korea,
    }

    public enum SupportedCompiler
    {
        Nc30,
        Ca78k0AndCa78k0r,
        Ca850AndCx,
        Ccrl,
        Ccrx,
        Ccrh
    }

    public enum TargetTool
    {
        MicomTool,
        FloatingMicomTool,
    }
}

namespace CaltaTor.MicomTool.License.Data
{
    /// <summary>
    /// Each device family has its own bit except MicrocontrollersRL78And78K, which is
    /// 0x01|0x02|0x04 and covers the first three together.
    /// </summary>
    [Flags]
    public enum DevicesSection : byte
    {
        None = 0,
        Microcontrollers78K0 = 0x01,
        Microcontrollers78K0S = 0x02,
        MicrocontrollersRL78And78K0R = 0x04,
        MicrocontrollersV850 = 0x08,
        MicrocontrollersRL78And78K = 0x07,
        MicrocontrollersR8C = 0x10,
        MicrocontrollersRX = 0x20,
        MicrocontrollersRH850 = 0x40,
    }

    /// <summary>
    /// Free and Nonfree2 share the value 0x80, so a stored grade cannot distinguish them.
    /// </summary>
    public enum GradesSection : byte
    {
        None = 0,
        Free = 0x80,
        Nonfree = 0x40,
        Nonfree2 = 0x80,
    }

    /// <summary>
    /// Each value is cast from RegionCode, so a region byte converts directly between the two
    /// enums.
    /// </summary>
    public enum RegionSection : byte
    {
        Unknown = (byte)RegionCode.Unknown,
        Japan = (byte)RegionCode.Japan,
        America = (byte)RegionCode.America,
        Europe = (byte)RegionCode.Europe,
        China = (byte)RegionCode.China,
        Taiwan = (byte)RegionCode.Taiwan,
        Singapore = (byte)RegionCode.Singapore,
        Korea = (byte)RegionCode.Korea,
    }

    public enum ToolSection : UInt16
    {
        MicomTool = (UInt16)TargetTool.MicomTool,
        FloatingMicomTool = (UInt16)TargetTool.FloatingMicomTool,
    }
}
