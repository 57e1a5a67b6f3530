using System;

/// <summary>
/// Ids of the texts shown in the status bar and carried by exceptions.
/// </summary>
public enum MsgId
{
    CANCEL,
    ENTER_ICP,
    ERR_BANK_SELECT,
    ERR_Block_READ,
    ERR_Block_WRITE,
    ERR_CMD_ENTERICP,
    ERR_CMD_EXITICP,
    ERR_CMD_READ,
    ERR_CMD_SETADDR,
    ERR_CMD_SETBANK,
    ERR_CMD_WRITE,
    ERR_FILE_NOT_EXIST,
    ERR_FILE_NOT_SPECIFIED,
    ERR_MCU_ALIVETYPE,
    ERR_NO_PORT,
    ERR_READ_BLOCK,
    ERR_SAVE_CONSOLE,
    ERR_SET_ADDR,
    ERR_WRITE_BLOCK,
    FILE_OPEN,
    PORT_ADD,
    PORT_OPEN,
    PROT_REMOVE,
    READ_MCUID,
    SET_BANK,
}

public static class Msg
{
    public static string GetStr(MsgId id)
    {
        switch (id)
        {
            case MsgId.CANCEL: return "Operation cancelled";
            case MsgId.ENTER_ICP: return "Entering ICP mode";
            case MsgId.ERR_BANK_SELECT: return "No bank selected";
            case MsgId.ERR_Block_READ: return "Block read failed";
            case MsgId.ERR_Block_WRITE: return "Block write failed";
            case MsgId.ERR_CMD_ENTERICP: return "Failed to enter ICP mode";
            case MsgId.ERR_CMD_EXITICP: return "Failed to exit ICP mode";
            case MsgId.ERR_CMD_READ: return "Read command failed";
            case MsgId.ERR_CMD_SETADDR: return "Set address command failed";
            case MsgId.ERR_CMD_SETBANK: return "Set bank command failed";
            case MsgId.ERR_CMD_WRITE: return "Write command failed";
            case MsgId.ERR_FILE_NOT_EXIST: return "File does not exist";
            case MsgId.ERR_FILE_NOT_SPECIFIED: return "No file specified";
            case MsgId.ERR_MCU_ALIVETYPE: return "Unknown MCU command set";
            case MsgId.ERR_NO_PORT: return "No port selected";
            case MsgId.ERR_READ_BLOCK: return "Failed to read block";
            case MsgId.ERR_SAVE_CONSOLE: return "Failed to save console";
            case MsgId.ERR_SET_ADDR: return "Failed to set address";
            case MsgId.ERR_WRITE_BLOCK: return "Failed to write block";
            case MsgId.FILE_OPEN: return "Opening file";
            case MsgId.PORT_ADD: return "Port added";
            case MsgId.PORT_OPEN: return "Opening port";
            case MsgId.PROT_REMOVE: return "Port removed";
            case MsgId.READ_MCUID: return "Reading MCU id";
            case MsgId.SET_BANK: return "Set bank";
            default: return id.ToString();
        }
    }
}
