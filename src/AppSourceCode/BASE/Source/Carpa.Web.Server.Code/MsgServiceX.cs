namespace CarpaServer.MsgServiceX
{
}
