/// <summary>
/// Handler shape for Protocol messages; PoseNetProcesser.CommonProcesser matches this signature.
/// </summary>
public delegate void NetMsgProcesser(Protocols.Protocol netMsg);
