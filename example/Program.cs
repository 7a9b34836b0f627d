/*
 * Sets up the licence library and opens the manager dialog when "manage" is among the arguments.
 * It then prints the stored keys and, for every other argument naming a device, that device's
 * licence strings and one HasLicense check per licence type.
 */
using System;
using System.Linq;
using CaltaTor.MicomTool.License;

// The host tool's part: Example.exe [manage] [device], for instance "RX" or "manage RL78".
static class Program
{
    static void Main(string[] args)
    {
        // Called before anything else: without it the tests show the data folder missing, so
        // loading the ledger fails.
        LicenseLibrary.InitializeLicenseManager();

        if (args.Contains("manage"))
        {
            LicenseLibrary.OpenLicenseManager();
        }

        Console.WriteLine("Keys: " + string.Join(", ", LicenseLibrary.LicenseKeys));

        foreach (string name in args.Where(a => a != "manage"))
        {
            CompliantDevice device;

            // The bare name is tried first, then with "Microcontrollers" in front, so "RX"
            // resolves to MicrocontrollersRX; the match is case-sensitive.
            if (!Enum.TryParse(name, out device) && !Enum.TryParse("Microcontrollers" + name, out device))
            {
                Console.WriteLine("Unknown device: " + name);
                continue;
            }

            Console.WriteLine(device + " licences: " + string.Join(", ", LicenseLibrary.GetLicenseStrings(TargetTool.MicomTool, device)));

            foreach (LicenseType type in Enum.GetValues(typeof(LicenseType)))
            {
                Console.WriteLine("  HasLicense " + type + ": " + LicenseLibrary.HasLicense(TargetTool.MicomTool, device, type));
            }
        }
    }
}
