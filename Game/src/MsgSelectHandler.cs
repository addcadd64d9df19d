/// <summary>
/// A MessageBox's answer: true for OK, false for cancel.
/// </summary>
public delegate void MsgSelectHandler(bool ok);
