namespace Rabbit
{
    /// <summary>
    /// The captain's lines over a squad's operation; RabbitCaptaionConversation.keyCount follows
    /// this order.
    /// </summary>
    public enum RabbitCaptainConversationType
    {
        START,
        HALF,
        ALMOST,
        ALLDEAD,
        CLEARED
    }
}
