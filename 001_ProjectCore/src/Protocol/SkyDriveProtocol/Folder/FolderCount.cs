namespace ProjectCore.Protocol.SkyDriveProtocol.Folder
{
}
