/*
 * Carries a message kind and an untyped payload between UI receivers.
 */
namespace QuadernoElettronico.ui.messages
{
    public class Message
    {
        public object Payload { get; set; }
        public MessageType MessageType { get; set; }
    }
}
