/*
 * Drives a programming device over a serial port through the FCBase block interface, using one of
 * two protocols that EnterICP picks. After Open, EnterICP reads a command-set announcement from
 * the device. A trailing 3C byte or a read timeout selects the UART_BB protocol, in which the
 * device echoes each command and ends each block with UART_BB_DONE. Command sets 3A, 3B and 3D use
 * the ICP_READ or ICP_PROG handshake, then ICP_GO, with HOST_ACK bytes pacing the transfer.
 * SetAddress and SetBank store the position in _addr and _bank, and every exchange goes through
 * transact, which writes and then blocks until the requested byte count arrives or the port times
 * out.
 */
using System;
using System.Threading;
using System.Text;
using System.IO.Ports;
using System.Collections;

class RS232FC : FCBase
{
    /// <summary>
    /// The ICP_* bytes belong to the non-3C protocol; EnterICP's non-3C loop sends HOST_LIVE
    /// repeatedly.
    /// </summary>
    const Byte ICP_DONE=0x88;
    const Byte ICP_PROG=0x8A;
    const Byte ICP_READ=0x8B;
    const Byte ICP_GO=0x8C;
    const Byte HOST_LIVE=0x35;

    /// <summary>
    /// The UART_BB_* commands are used only when _commandset is 3C. The device echoes each command
    /// byte, and for bank and address commands it also echoes their arguments.
    /// </summary>
    const Byte UART_BB_ENTER=0x81;
    const Byte UART_BB_EXIT=0x82;
    const Byte UART_BB_BANK=0x83;
    const Byte UART_BB_ADDRESS=0x84;
    const Byte UART_BB_READBLOCK=0x85;
    const Byte UART_BB_WRITEBLOCK=0x86;
    const Byte UART_BB_MCUID=0x87;
    const Byte UART_BB_DONE=0x5A;
    /// <summary>
    /// This is the upper bound on the length byte that GetMCUID accepts; a length of 0, or one
    /// above 64, leaves the result empty.
    /// </summary>
    const Byte MAXID_LEN = 64;

    /// <summary>
    /// These are the command-set values the device may announce; the last byte of the announcement
    /// becomes _commandset.
    /// </summary>
    public const Byte COMMANDSET_3A = 0x3A;
    public const Byte COMMANDSET_3B = 0x3B;
    public const Byte COMMANDSET_3C = 0x3C;
    public const Byte COMMANDSET_3D = 0x3D;

    /// <summary>
    /// The timeouts are in milliseconds, and transact applies each one to both the read and the
    /// write side of the port.
    /// </summary>
    const Byte HOST_ACK=0x55;
    const Byte FINDDEVICE_RETRY=10;
    const Int32 FINDDEVICE_TIMEOUT = 2000;
    const Int32 CMD_TIMEOUT = 3000;
    const Int32 BLOCK_TIMEOUT = 5000;

    /// <summary>
    /// _commandset selects the protocol branch in every public method. maxreadaddr masks _addr
    /// before the non-3C path turns it into a page byte.
    /// </summary>
    Byte _commandset;
    UInt32 maxreadaddr;
    SerialPort _sp;
    ushort _addr;
    byte _bank;

    public static new ArrayList EnumPort()
    {
        ArrayList L=new ArrayList();
        string[] PortNames = SerialPort.GetPortNames();

        if (PortNames != null)
        {
            for (int i = 0; i < PortNames.Length; i++)
            {
                String[,] ports = new String[1, 2];
                ports[0,0] = PortNames[i];
                ports[0,1] = PortNames[i];

                L.Add(ports);
            }
        }

        return L;              
    }

    /// <summary>
    /// The second argument is the baud rate. The 1024-byte read buffer is twice FCBase.BLOCKSIZE.
    /// </summary>
    public override void Open(String port, int p1) {
        _sp = new SerialPort(port, p1);
        _sp.ReadBufferSize = 1024;
        _sp.Open();
        _addr = 0;
        _bank = 0;
    }

    public override void Close() {
        if (_sp!=null && _sp.IsOpen)
            _sp.Close();
        Thread.Sleep(400);
    }

    public override void EnterICP()
    {
        Byte[] towrite;
        Byte[] toread;
        bool useUartBB = false;
        int i;

        try
        {
            // Reads 10 bytes that the device sends unprompted, but checks only the last four. If
            // all four are 3A–3D, the last one sets _commandset; otherwise _commandset keeps its
            // earlier value and useUartBB stays false.
            toread=new Byte[10];
            Array.Clear(toread, 0, toread.Length);
            i = toread.Length - 4;  //The last 4 bytes identify the command set.
            //If RTS/CTS on ICE is off, it will cause transaction problem.
            //The reason should be serial port has been opened.
            transact(null, toread, FINDDEVICE_TIMEOUT);
            for (; i < toread.Length; i++)
            {
                if (toread[i]!=COMMANDSET_3B && toread[i]!=COMMANDSET_3A && toread[i] != COMMANDSET_3C && toread[i] != COMMANDSET_3D)
                    break;
            }
            if (i == toread.Length)
            {
                _commandset = toread[toread.Length - 1];
                useUartBB = (_commandset == COMMANDSET_3C);
            }
        }
        catch (TimeoutException)
        {
            // A timeout means no announcement arrived, so the code tries the UART_BB entry
            // handshake instead.
            useUartBB = true;
        }
        catch (Exception)
        {
            throw new Exception(Msg.GetStr(MsgId.ERR_CMD_ENTERICP));
        }

        if (!useUartBB)
        {
            try
            {
                towrite=new Byte[1]{(byte)HOST_LIVE};
                // Runs up to 4096 rounds: send HOST_LIVE, wait 100 ms, then discard both buffers.
                // The loop stops as soon as nothing is waiting to be read.
                for (i=0; i < 4096; i++)
                {
                    transact(towrite, null, CMD_TIMEOUT);
                    Thread.Sleep(100);
                    transact(null, null, CMD_TIMEOUT, true);
                    if (_sp.BytesToRead ==0)
                        break;
                }
                // Example: _addr 0x8200 under 3D masks to 0x0200, giving page byte 0x02; under 3A
                // or 3B it stays 0x8200, giving page byte 0x82. The low 9 bits never reach the
                // device.
                maxreadaddr = (UInt32)((_commandset == COMMANDSET_3D) ? 0x7E00 : 0xfe00);
            }
            catch (Exception)
            {
                throw new Exception(Msg.GetStr(MsgId.ERR_CMD_ENTERICP));
            }
        }
        else
        {
            try
            {
                byte[] toUART_BB_ENTER = new byte[1] { UART_BB_ENTER };
                byte[] fromUART_BB_ENTER = new byte[1];
                // Each round sends UART_BB_ENTER. A reply equal to the earlier announced
                // _commandset is treated as a leftover, so the code sends again. Any other reply
                // ends the loop and must be the echoed UART_BB_ENTER.
                for (i = 0; i < 4096; i++)
                {
                    transact(toUART_BB_ENTER, fromUART_BB_ENTER, CMD_TIMEOUT, true);
                    if (_commandset != fromUART_BB_ENTER[0])
                        break;
                    else
                        transact(toUART_BB_ENTER, fromUART_BB_ENTER, CMD_TIMEOUT, true);
                }
                if (UART_BB_ENTER != fromUART_BB_ENTER[0])
                    throw new Exception(Msg.GetStr(MsgId.ERR_CMD_ENTERICP));
                // Forcing 3C here makes every later call take the UART_BB branch, including after
                // a timeout when no set was announced.
                _commandset = COMMANDSET_3C;
                transact(null, null, CMD_TIMEOUT, true);
                Thread.Sleep(100);
            }
            catch (Exception)
            {
                throw new Exception(Msg.GetStr(MsgId.ERR_CMD_ENTERICP));
            }
        }
    }

    /// <summary>
    /// On the non-3C path the address is only stored. Under 3C it is sent at once, high byte first:
    /// 0x1234 goes out as 84 12 34, and all three bytes must come back unchanged.
    /// </summary>
    public override void SetAddress(UInt16 addr)
    {
        _addr = addr;
        if(_commandset == COMMANDSET_3C)
        {
            byte addr_high = (byte)((addr & 0xff00) >> 8);
            byte addr_low = (byte)((addr & 0x00ff) >> 0);
            Byte[] towrite = new byte[3] { (byte)UART_BB_ADDRESS, addr_high, addr_low };
            Byte[] toread = new byte[3];
            transact(towrite, toread, CMD_TIMEOUT, true);
            for (int i = 0; i < towrite.Length; i++)
                if (towrite[i]!=toread[i])
                      throw new Exception(Msg.GetStr(MsgId.ERR_CMD_SETADDR));
        }
    }

    /// <summary>
    /// Only 3C sends the bank to the device; the other command sets just keep it in _bank.
    /// </summary>
    public override void SetBank(Byte bank)
    {
        _bank = bank;
        if(_commandset == COMMANDSET_3C)
        {
            Byte[] towrite = new byte[2] { (byte)UART_BB_BANK, bank };
            Byte[] toread = new byte[2];
            transact(towrite, toread, CMD_TIMEOUT, true);
            for (int i = 0; i < towrite.Length; i++)
                if (towrite[i] != toread[i])
                    throw new Exception(Msg.GetStr(MsgId.ERR_CMD_SETBANK));
        }
    }

    /// <summary>
    /// Under 3C, once the command is echoed, buf.Length bytes are read without clearing the buffer,
    /// so block bytes that have already arrived are kept. A UART_BB_DONE byte must follow.
    /// </summary>
    public override void ReadBlock(Byte[] buf)
    {
        if(_commandset == COMMANDSET_3C)
        {
            byte[] towrite = new byte[1] { (byte)UART_BB_READBLOCK };
            byte[] toread = new byte[1];
            transact(towrite, toread, CMD_TIMEOUT, true);
            if (UART_BB_READBLOCK != toread[0])
                throw new Exception(Msg.GetStr(MsgId.ERR_CMD_READ));

            transact((byte[])null, buf, BLOCK_TIMEOUT, false);

            transact((byte[])null, toread, CMD_TIMEOUT, false);
            if (UART_BB_DONE != toread[0])
                throw new Exception(Msg.GetStr(MsgId.ERR_Block_READ));
        }
        else
        {
            // Opens a read at the masked page, sends ICP_GO, and then receives the block in the
            // way the active command set requires.
            if (!Command_Read((byte)((this._addr & maxreadaddr) >> 8)))
                throw new Exception(Msg.GetStr(MsgId.ERR_SET_ADDR));
            Command_Go();

            if (COMMANDSET_3A == (Byte)this._commandset)
            {
                if (!RxBlock_3A(buf))
                    throw new Exception(Msg.GetStr(MsgId.ERR_READ_BLOCK));
            }
            else if ((COMMANDSET_3B == (Byte)this._commandset) || (COMMANDSET_3D == (Byte)this._commandset))
            {
                if (!RxBlock_3B_3D(buf))
                    throw new Exception(Msg.GetStr(MsgId.ERR_READ_BLOCK));
            }
            else
            {
                throw new Exception(Msg.GetStr(MsgId.ERR_MCU_ALIVETYPE));
            }
        } 

    }

    /// <summary>
    /// Under 3C, once the command is echoed, the whole buffer is written after the buffers are
    /// discarded, and the device must answer with UART_BB_DONE.
    /// </summary>
    public override void WriteBlock(Byte[] buf)
    {
        if(_commandset == COMMANDSET_3C)
        {
            byte[] towrite = new byte[1] { (byte)UART_BB_WRITEBLOCK };
            byte[] toread = new byte[1];
            transact(towrite, toread, CMD_TIMEOUT, true);
            if (UART_BB_WRITEBLOCK != toread[0])
                throw new Exception(Msg.GetStr(MsgId.ERR_CMD_WRITE));

            transact(buf, (byte[])null, BLOCK_TIMEOUT, true);

            transact((byte[])null, toread, CMD_TIMEOUT, false);
            if (UART_BB_DONE != toread[0])
                throw new Exception(Msg.GetStr(MsgId.ERR_Block_WRITE));
        }
        else
        {
            // The page handshake and ICP_GO must both come before TxBlock sends the data.
            if (!Command_Prog((byte)((this._addr & maxreadaddr) >> 8)))
                throw new Exception(Msg.GetStr(MsgId.ERR_SET_ADDR));
            Command_Go();
            if (!TxBlock(buf))
                throw new Exception(Msg.GetStr(MsgId.ERR_WRITE_BLOCK));
        } 

    }

    /// <summary>
    /// Only 3C sends an exit command; the other command sets need no exchange.
    /// </summary>
    public override void ExitICP() {
        if(_commandset == COMMANDSET_3C)
        {
            byte[] towrite = new byte[1] { (byte)UART_BB_EXIT };
            byte[] toread = new byte[1];
            transact(towrite, toread, CMD_TIMEOUT, true);
            if (UART_BB_EXIT != toread[0])
                throw new Exception(Msg.GetStr(MsgId.ERR_CMD_EXITICP));
        }
    }

    /// <summary>
    /// Under 3C the device returns an echo, then a length byte, then that many ASCII bytes. Each
    /// other known set maps to a fixed string, and an unknown set returns an empty result.
    /// </summary>
    public override string GetMCUID()
    {
        string ret = "";
        Byte[] towrite = new byte[1] { (byte)UART_BB_MCUID };
        Byte[] toread = new byte[1];

        if (_commandset == COMMANDSET_3C)
        {
            transact(towrite, toread, CMD_TIMEOUT, true);
            if (UART_BB_MCUID == toread[0])
            {
                transact(null, toread, CMD_TIMEOUT, false);
                int len = (int)toread[0];
                if (0 < len && len <= MAXID_LEN)
                {
                    toread = new byte[len];
                    transact(null, toread, CMD_TIMEOUT, false);
                    ret = Encoding.ASCII.GetString(toread);
                }
            }
        }
        else if (_commandset == COMMANDSET_3A)
            ret = "EPF001";
        else if (_commandset == COMMANDSET_3B)
            ret = "EPF011/21";
        else if (_commandset == COMMANDSET_3D)
            ret = "EPF031";

        return ret;
    }

    /// <summary>
    /// When a buffer is null or empty, that half of the exchange is skipped. Reads loop until
    /// toread is full, because SerialPort.Read can return fewer bytes than requested. A timeout
    /// throws TimeoutException, and EnterICP depends on catching that exception.
    /// </summary>
    void transact(byte[] towrite, byte[] toread, int timeout, bool clrbuf)
    {
        _sp.WriteTimeout = timeout;
        _sp.ReadTimeout = timeout;
        if (clrbuf)
        {
            _sp.DiscardInBuffer();
            _sp.DiscardOutBuffer();
        }

        if (towrite != null && towrite.Length > 0)
            _sp.Write(towrite, 0, towrite.Length);

        if (toread != null && toread.Length > 0)
        {
            int readlen = 0;
            int off = 0;
            int cnt = toread.Length;
            while (cnt > 0)
            {
                readlen = _sp.Read(toread, off, cnt);
                off += readlen;
                cnt -= readlen;
            }
        }

    }

    /// <summary>
    /// This overload always discards pending input first. Block data reads call the four-argument
    /// form with false so that bytes already received are not lost.
    /// </summary>
    void transact(byte[] towrite, byte[] toread, int timeout)
    {
        transact(towrite, toread, timeout, true);
    }

    void Command_Go() {
        Byte[] towrite;

        towrite=new Byte[1]{(byte)ICP_GO};
        transact(towrite, null, BLOCK_TIMEOUT);
    }

    /// <summary>
    /// Sends the command and page byte, then expects the command echoed. Next it sends HOST_ACK and
    /// expects the page byte back, and ends with one more HOST_ACK. A mismatch returns false, while
    /// a timeout throws.
    /// </summary>
    bool Command_PR(Byte addr, bool prog)
    {
        Byte[] towrite, toread, toack;
        Byte theCMD;

        theCMD = (Byte)(prog ? ICP_PROG : ICP_READ);

        towrite = new Byte[2];
        towrite[0] = theCMD;
        towrite[1] = (Byte)addr;

        toread = new Byte[1];

        toack = new Byte[1];
        toack[0] = (Byte)HOST_ACK;

        transact(towrite, toread, BLOCK_TIMEOUT);
        if (toread[0] != theCMD)
            return false;

        transact(toack, toread, BLOCK_TIMEOUT);
        if (toread[0] != addr)
            return false;

        transact(toack, null, BLOCK_TIMEOUT);
        return true;
    }

    bool Command_Prog(Byte addr) {
        return Command_PR(addr, true);
    }

    bool Command_Read(Byte addr)
    {
        return Command_PR(addr, false);
    }

    /// <summary>
    /// The first byte arrives unprompted, and the device answers each of the next 511 HOST_ACKs
    /// with one byte. The count is fixed by BLOCKSIZE, so toread must hold at least 512 bytes.
    /// </summary>
    bool RxBlock_3A(Byte[] toread)
    {
        Byte[] tmp, toack;
        UInt16 cnt;

        tmp = new Byte[1];
        transact(null, tmp, BLOCK_TIMEOUT, false);
        toread[0] = tmp[0];

        toack = new Byte[1];
        toack[0] = (Byte)HOST_ACK;
        for (cnt = 1; cnt < FCBase.BLOCKSIZE; cnt++)
        {
            transact(toack, tmp, BLOCK_TIMEOUT, false);
            toread[cnt] = tmp[0];
        }

        // One more HOST_ACK must be answered by ICP_DONE; a final HOST_ACK then closes the
        // transfer.
        transact(toack, tmp, BLOCK_TIMEOUT, false);
        if (ICP_DONE != tmp[0])
            return false;

        transact(toack, null, BLOCK_TIMEOUT);
        return true;
    }

    /// <summary>
    /// Reads the whole block in one call, then sends an acknowledgement that must be answered by
    /// ICP_DONE; 85 equals HOST_ACK (0x55).
    /// </summary>
    bool RxBlock_3B_3D(Byte[] toread)
    {
        Byte[] tmp, toack;

        transact(null, toread, BLOCK_TIMEOUT, false);

        toack = new Byte[1];
        toack[0] = 85;

        tmp = new Byte[1];
        transact(toack, tmp, BLOCK_TIMEOUT, false);
        if (ICP_DONE != tmp[0])
            return false;

        transact(toack, null, BLOCK_TIMEOUT);

        return true;
    }

    /// <summary>
    /// Writes the whole block after discarding pending input, expects ICP_DONE in reply, and then
    /// acknowledges with HOST_ACK.
    /// </summary>
    bool TxBlock(Byte[] towrite)
    {
        Byte[] toread, toack;

        toread = new Byte[1];
        transact(towrite, toread, BLOCK_TIMEOUT);
        if (ICP_DONE != toread[0])
            return false;

        toack = new Byte[1];
        toack[0] = (Byte)HOST_ACK;
        transact(toack, null, BLOCK_TIMEOUT);

        return true;
    }
}
