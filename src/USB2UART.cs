using System.Collections;
using System.IO.Ports;
using Microsoft.Win32;

/// <summary>
/// The programmer's USB-to-UART bridge. Its ports are opened by RS232FC.
/// </summary>
class USB2UART
{
    const string BRIDGE = @"SYSTEM\CurrentControlSet\Enum\USB\VID_177A&PID_0003";

    /// <summary>
    /// The port name of each bridge instance that SerialPort does not already list, as a 1x2
    /// string array holding the name twice.
    /// </summary>
    public static ArrayList EnumPort()
    {
        ArrayList L = new ArrayList();
        ArrayList known = new ArrayList(SerialPort.GetPortNames());
        using (RegistryKey bridge = Registry.LocalMachine.OpenSubKey(BRIDGE))
        {
            if (bridge == null)
                return L;
            foreach (string instance in bridge.GetSubKeyNames())
            {
                using (RegistryKey param = bridge.OpenSubKey(instance + @"\Device Parameters"))
                {
                    string name = param == null ? null : (string)param.GetValue("PortName");
                    if (name == null || known.Contains(name))
                        continue;
                    string[,] ports = new string[1, 2];
                    ports[0, 0] = name;
                    ports[0, 1] = name;
                    L.Add(ports);
                }
            }
        }
        return L;
    }
}
