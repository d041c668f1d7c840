using Microsoft.Win32;
using System;

namespace FormsTest.Logic
{
    public class WindowsFunctions
    {
        //constants
        const string NET35_SP1KEY = @"Software\Microsoft\NET Framework Setup\NDP\v3.5";
        /// <summary>
        /// Returns true only when the v3.5 setup key exists and its "SP" value is an Int32 above
        /// zero. A missing key, a missing value or a non-integer value gives false.
        /// </summary>
        public static bool IsServicePackInstalled()
        {
            object oNetFrameworkSP1bVersion = null;

            //Open NET Framework Registry Key
            using (RegistryKey oRegistryKey = Registry.LocalMachine.OpenSubKey(NET35_SP1KEY))
            {
                //Check that it can open the SP Key
                if (oRegistryKey != null)
                {
                    oNetFrameworkSP1bVersion = oRegistryKey.GetValue("SP");
                }
            }
            
            //Returns if SP1 is installed.
            return (oNetFrameworkSP1bVersion != null && oNetFrameworkSP1bVersion is Int32 && (Int32)oNetFrameworkSP1bVersion > 0);
        } // IsServicePackInstalled
  
    }
}
