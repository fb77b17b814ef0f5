/*
 * Counts processors. The physical figure comes from a WMI query of Win32_Processor instances, with
 * duplicate ProcessorId values counted once. The logical figure comes from
 * Environment.ProcessorCount and runs no query.
 */
using System;
using System.Management;
using System.Collections.Generic;

namespace Dranefen.General
{
    public static class CPU
    {
        public static int GetPhysicalProcessors()
        {
            int proc = 0;
            int lproc = 0;
            // The bool result is ignored, so a failed query makes this return 0.
            CountProcessors(ref proc, ref lproc);
            return proc;
        }
        public static int GetLogicalProcessors()
        {
            return Environment.ProcessorCount;
        }
        public static bool CountProcessors(ref int Physical, ref int Logical)
        {
            try
            {

                List<string> idList = new List<string>();
                Physical = 0;
                Logical = 0;
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Each instance adds one to Logical, while Physical counts only distinct
                    // ProcessorId values, so two instances sharing one ID give Logical 2 and
                    // Physical 1.
                    Logical++;

                    String prId = mo.Properties["ProcessorId"].Value.ToString();

                    if (!idList.Contains(prId))
                    {
                        idList.Add(prId);
                    }
                }
                Physical = idList.Count;
                return true;
            }
            catch
            {
                // Any exception, such as a null ProcessorId value, sets both outputs to 0 and
                // returns false.
                Physical = 0;
                Logical = 0;
                return false;
            }
        }
    }
}
