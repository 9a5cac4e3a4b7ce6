/*
 * Chat message shapes: the received form adds Sender and Player to the Channel, Message and
 * Receiver strings that a sent message carries.
 */
namespace ZGC.Data.Msg
{
    public class DReceiveMessage
    {
        public string Channel { get; set; }
        public string Message { get; set; }
        public string Player { get; set; }
        public string Receiver { get; set; }
        public string Sender { get; set; }
    }

    public class DSendMessage
    {
        public string Channel { get; set; }
        public string Message { get; set; }
        public string Receiver { get; set; }
    }
}
