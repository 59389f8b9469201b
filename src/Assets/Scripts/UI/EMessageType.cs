// Les boutons d'un IMessage
public enum EMessageType
{
	MESSAGE_OK,
	MESSAGE_YESNO
}
