// Stand-in for the programmer adapter and the target MCU behind it, as RS232FC sees them on a
// serial port (with --usb: the USB programmer, whose bulk pipes a winusb stand-in carries over the
// same kind of pty; with --bridge: the programmer's USB-to-UART bridge). It makes a pseudo-terminal,
// links its slave as a serial port name, and answers command sets 3A, 3B, 3D (ICP) or 3C (UART_BB)
// from a flash image of three 64 KiB banks. While it runs, a file in $TMPDIR/devinterfaces names
// its device interface, from which the user32 stand-in tells the program of its arrival and removal.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Mono.Unix;
using Mono.Unix.Native;

class Program
{
    const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800;
    const short POLLIN = 1;
    const int BLOCK = 512;
    const string IfGuid = "{a5dcbf10-6530-11d2-901f-00c04fb951ed}";
    const string ComGuid = "{86e0d1e0-8089-11d0-9ce4-08003e301f73}";
    const string BridgeKey = @"SYSTEM\CurrentControlSet\Enum\USB\VID_177A&PID_0003\";

    [StructLayout(LayoutKind.Sequential)]
    struct PollFd { public int fd; public short events; public short revents; }

    [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
    [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
    [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
    [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, IntPtr nfds, int timeout);
    [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int action, byte[] termios);
    [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
    [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
    [DllImport("libc", SetLastError = true)] static extern int unlink(string path);

    enum Mode { App, Loader, Session }

    static byte set = 0x3A;
    static string id = "EPF011";
    static bool silent;
    static Mode startMode = Mode.App;
    static Mode mode;
    static int master;
    static MemoryStream output = new MemoryStream();

    static byte[][] flash = new byte[3][];
    static int bank, addr;
    // Command in progress (0 = none); for 3C also how many of its argument or block bytes have come.
    static int cmd, got;
    static byte addrByte;
    static byte[] blk = new byte[BLOCK];

    static int Main(string[] args)
    {
        string port = null;
        bool usb = false, bridge = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port") port = args[++i];
            else if (args[i] == "--set") set = Convert.ToByte(args[++i], 16);
            else if (args[i] == "--id") id = args[++i];
            else if (args[i] == "--silent") silent = true;
            else if (args[i] == "--loader") startMode = Mode.Loader;
            else if (args[i] == "--usb") usb = true;
            else if (args[i] == "--bridge") bridge = true;
            else
            {
                Console.WriteLine("SerialStandIn: programmer adapter + target MCU on a pseudo-terminal.\n" +
                    "  --port NAME  link name of the pty slave (default /dev/ttyS90, with --usb /dev/ttyS92,\n" +
                    "               with --bridge /dev/usbuart93)\n" +
                    "  --set SET    command set 3A, 3B, 3C or 3D (default 3A)\n" +
                    "  --id ID      MCU id the 3C set reports (default EPF011; one with EPF035 has 3 banks)\n" +
                    "  --silent     the 3C loader announces nothing, so the host times out into UART_BB\n" +
                    "  --loader     start in the loader instead of the application (which echoes each\n" +
                    "               byte; '!' sends it to the loader, which announces the set every 5 ms)\n" +
                    "  --usb        be the USB programmer: register its interface in the registry, serve\n" +
                    "               3C on the pty without announcing, remove the entry on exit\n" +
                    "  --bridge     be the USB-to-UART bridge: register the port as a bridge instance\n" +
                    "               in the registry, remove the entry on exit\n" +
                    "A session quiet for 1 s, or 3C UART_BB exit, returns to the starting mode.");
                return args[i] == "--help" ? 0 : 1;
            }
        }
        if (usb)
        {
            set = 0x3C;
            silent = true;
            startMode = Mode.Loader;
        }
        if (port == null)
            port = usb ? "/dev/ttyS92" : bridge ? "/dev/usbuart93" : "/dev/ttyS90";
        for (int b = 0; b < 3; b++)
        {
            flash[b] = new byte[0x10000];
            for (int i = 0; i < flash[b].Length; i++) flash[b][i] = 0xFF;
        }

        master = posix_openpt(O_RDWR | O_NOCTTY | O_NONBLOCK);
        grantpt(master);
        unlockpt(master);
        string slaveName = Marshal.PtrToStringAnsi(ptsname(master));
        // Held open for the whole run, so the master never sees a hangup when the host closes.
        int slave = open(slaveName, O_RDWR | O_NOCTTY);
        byte[] tio = new byte[256];
        tcgetattr(slave, tio);
        cfmakeraw(tio);
        tcsetattr(slave, 0, tio);
        unlink(port);
        if (master < 0 || slave < 0 || symlink(slaveName, port) != 0)
        {
            Console.WriteLine("cannot make the pty or link " + port);
            return 1;
        }
        string key = null, inst = Path.GetFileName(port);
        if (usb)
            key = Register(inst);
        else if (bridge)
        {
            key = BridgeKey + inst;
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key + @"\Device Parameters"))
                k.SetValue("PortName", port);
        }
        // The interface path as Windows names it: usb and bridge spell vendor and product as the program does.
        string iface = @"\\?\" + (usb ? @"USB#Vid_177a&Pid_ff00#" + inst + "#" + IfGuid
            : (bridge ? @"USB#Vid_177a&Pid_0003#" : @"ACPI#PNP0501#") + inst + "#" + ComGuid);
        string present = Path.Combine(Path.GetTempPath(), "devinterfaces", inst);
        Directory.CreateDirectory(Path.GetDirectoryName(present));
        File.WriteAllText(present, iface + "\n");
        Log(port + " -> " + slaveName + ", set " + set.ToString("X2") + (silent ? " silent" : "") +
            ", " + (startMode == Mode.App ? "application" : "loader") + " mode" + (usb ? ", usb" : "") +
            (bridge ? ", bridge" : "") + ", " + iface);

        UnixSignal[] signals = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
        Stopwatch clock = Stopwatch.StartNew();
        long lastRx = 0, nextAnnounce = 0;
        byte[] buf = new byte[4096];
        PollFd pfd = new PollFd();
        mode = startMode;
        long stopAt = -1;
        while (stopAt < 0 || clock.ElapsedMilliseconds < stopAt)
        {
            if (stopAt < 0 && (signals[0].IsSet || signals[1].IsSet))
            {
                // Gone from the port list and announced as removed first; the pty serves a moment
                // longer, so the program hears of the removal before its port fails.
                unlink(port);
                if (key != null)
                    Registry.LocalMachine.DeleteSubKeyTree(key, false);
                File.Delete(present);
                Log("removed");
                stopAt = clock.ElapsedMilliseconds + 300;
            }
            pfd.fd = master;
            pfd.events = POLLIN;
            pfd.revents = 0;
            int n = 0;
            if (poll(ref pfd, (IntPtr)1, 5) > 0)
                n = (int)read(master, buf, (IntPtr)buf.Length);
            if (n > 0)
            {
                lastRx = clock.ElapsedMilliseconds;
                int echoed = 0;
                for (int i = 0; i < n; i++)
                {
                    if (mode == Mode.App && buf[i] != '!' && !(set == 0x3C && buf[i] == 0x81))
                    {
                        output.WriteByte(buf[i]);
                        echoed++;
                    }
                    else
                        Handle(buf[i]);
                }
                if (echoed > 0)
                    Log("echo " + echoed + " bytes");
            }
            if (mode == Mode.Loader && !(set == 0x3C && silent) && clock.ElapsedMilliseconds >= nextAnnounce)
            {
                output.WriteByte(set);
                nextAnnounce = clock.ElapsedMilliseconds + 5;
            }
            if (mode == Mode.Session && clock.ElapsedMilliseconds - lastRx > 1000)
                Back("quiet 1 s");
            Flush();
        }

        Log("exit");
        return 0;
    }

    /// <summary>Writes what is pending without blocking; what the pty does not take is dropped.</summary>
    static void Flush()
    {
        if (output.Length > 0)
            write(master, output.ToArray(), (IntPtr)output.Length);
        output.SetLength(0);
    }

    static void Send(params byte[] b)
    {
        output.Write(b, 0, b.Length);
    }

    static void Log(string s)
    {
        Console.WriteLine(s);
        Console.Out.Flush();
    }

    static void Back(string why)
    {
        mode = startMode;
        cmd = 0;
        Log(why + ", back to " + (startMode == Mode.App ? "application" : "loader"));
    }

    /// <summary>One byte in loader or session mode, or '!' or UART_BB enter in application mode.</summary>
    static void Handle(byte b)
    {
        if (mode == Mode.App && b == '!')
        {
            mode = Mode.Loader;
            Log("'!': to loader");
        }
        else if (mode != Mode.Session)
        {
            if (set != 0x3C && b == 0x35)
            {
                mode = Mode.Session;
                Log("HOST_LIVE: session");
            }
            else if (set == 0x3C && b == 0x81)
            {
                mode = Mode.Session;
                Send(b);
                Log("UART_BB enter: session");
            }
        }
        else if (set == 0x3C)
            UartBB(b);
        else
            Icp(b);
    }

    /// <summary>Command set 3C: every command byte and argument is echoed.</summary>
    static void UartBB(byte b)
    {
        if (cmd == 0x83)
        {
            Send(b);
            bank = b % 3;
            cmd = 0;
            Log("bank " + b);
        }
        else if (cmd == 0x84)
        {
            Send(b);
            addr = got == 0 ? b << 8 : addr | b;
            if (++got == 2)
            {
                cmd = 0;
                Log("address 0x" + addr.ToString("X4"));
            }
        }
        else if (cmd == 0x86)
        {
            blk[got++] = b;
            if (got == BLOCK)
            {
                Store(bank, addr);
                Send(0x5A);
                cmd = 0;
                Log("write block bank " + bank + " 0x" + addr.ToString("X4"));
            }
        }
        else if (b >= 0x81 && b <= 0x87)
        {
            Send(b);
            got = 0;
            if (b == 0x81)
                Log("UART_BB enter");
            else if (b == 0x82)
                Back("UART_BB exit");
            else if (b == 0x85)
            {
                Load(bank, addr);
                Send(0x5A);
                Log("read block bank " + bank + " 0x" + addr.ToString("X4"));
            }
            else if (b == 0x87)
            {
                Send((byte)id.Length);
                Send(Encoding.ASCII.GetBytes(id));
                Log("MCU id " + id);
            }
            else
                cmd = b;
        }
    }

    // ICP states of sets 3A, 3B, 3D while cmd is ICP_READ or ICP_PROG; idx counts block bytes.
    const int WantAddr = 0, WantAck1 = 1, WantAck2 = 2, WantGo = 3, Sending = 4, WantAckDone = 5,
        Receiving = 6, WantLastAck = 7;
    static int state, idx;

    /// <summary>
    /// Sets 3A, 3B, 3D: ICP_READ/ICP_PROG and the address byte, echoed one at a time on the host's
    /// ACKs, then ICP_GO and the block, then ICP_DONE and a last ACK. 3A sends a read block a byte
    /// per ACK, 3B and 3D all at once.
    /// </summary>
    static void Icp(byte b)
    {
        if (cmd == 0)
        {
            if (b == 0x8A || b == 0x8B)
            {
                cmd = b;
                state = WantAddr;
            }
        }
        else if (state == WantAddr)
        {
            addrByte = b;
            Send((byte)cmd);
            state = WantAck1;
        }
        else if (state == WantAck1 && b == 0x55)
        {
            Send(addrByte);
            state = WantAck2;
        }
        else if (state == WantAck2 && b == 0x55)
            state = WantGo;
        else if (state == WantGo && b == 0x8C)
        {
            Log((cmd == 0x8B ? "read" : "prog") + " block 0x" + (addrByte << 8).ToString("X4"));
            if (cmd == 0x8A)
            {
                idx = 0;
                state = Receiving;
            }
            else if (set == 0x3A)
            {
                Send(flash[0][addrByte << 8]);
                idx = 1;
                state = Sending;
            }
            else
            {
                Load(0, addrByte << 8);
                state = WantAckDone;
            }
        }
        else if (state == Sending && b == 0x55)
        {
            if (idx < BLOCK)
                Send(flash[0][(addrByte << 8) + idx++]);
            else
            {
                Send(0x88);
                state = WantLastAck;
            }
        }
        else if (state == WantAckDone && b == 0x55)
        {
            Send(0x88);
            state = WantLastAck;
        }
        else if (state == Receiving)
        {
            blk[idx++] = b;
            if (idx == BLOCK)
            {
                Store(0, addrByte << 8);
                Send(0x88);
                state = WantLastAck;
            }
        }
        else if (state == WantLastAck && b == 0x55)
            cmd = 0;
    }

    static void Load(int bk, int a)
    {
        for (int i = 0; i < BLOCK; i++)
            output.WriteByte(flash[bk][(a + i) & 0xFFFF]);
    }

    static void Store(int bk, int a)
    {
        for (int i = 0; i < BLOCK; i++)
            flash[bk][(a + i) & 0xFFFF] = blk[i];
    }

    /// <summary>Adds the interface entry Windows makes when the USB programmer arrives.</summary>
    static string Register(string name)
    {
        string inst = @"USB#VID_177A&PID_FF00#" + name + "#" + IfGuid;
        string key = @"SYSTEM\CurrentControlSet\Control\DeviceClasses\" + IfGuid + @"\##?#" + inst;
        RegistryKey k = Registry.LocalMachine.CreateSubKey(key);
        k.SetValue("DeviceInstance", @"USB\VID_177A&PID_FF00\" + name);
        RegistryKey h = k.CreateSubKey("#");
        h.SetValue("SymbolicLink", @"\\?\" + inst);
        RegistryKey c = h.CreateSubKey("Control");
        c.SetValue("Linked", 1, RegistryValueKind.DWord);
        c.Close();
        h.Close();
        k.Close();
        Log("registered " + key);
        return key;
    }
}
