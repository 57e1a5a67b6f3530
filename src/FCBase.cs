using System;
using System.Collections;

public class FCBase
{
    /// <summary>
    /// ReadBlock for command set 3A fills exactly this many bytes, so its buffer must hold at least
    /// 512.
    /// </summary>
    public static readonly ushort BLOCKSIZE = 512;

    //Enumerate all USB, USB-to-UART and RS232 ports
    public static ArrayList EnumPort()
    {
        //Enumerate USB devices
        ArrayList L1 = USBFC.EnumPort();
        ArrayList L2 = RS232FC.EnumPort();
        ArrayList L3 = USB2UART.EnumPort();

        //Add all USB-to-UART ports to list
        for (int i = 0; i < L3.Count; i++)
            L1.Add(L3[i]);

        //Add all RS232 to list
        for (int i = 0; i < L2.Count; i++)
            L1.Add(L2[i]);

        // Order is USB, then USB-to-UART, then RS232; the USB list is extended and returned.
        return L1;
    }

    public virtual void Open(string port, int p1) { }

    public virtual void Close() { }

    public virtual void EnterICP() { }
    public virtual void ExitICP() { }

    public virtual string GetMCUID() { return ""; }

    public virtual void ReadBlock(Byte[] buf) { }
    public virtual void WriteBlock(Byte[] buf) { }

    public virtual void SetBank(Byte bank) { }
    public virtual void SetAddress(UInt16 addr) { }
}
