namespace Model.JsonClass
{
    /// <summary>
    /// One result line returned to the phone by the attendance calls: whether it succeeded
    /// ("True"/"FALSE"), a message type and a detail text.
    /// </summary>
    public class ReturnList
    {
        public string Success { get; set; }
        public string MsgType { get; set; }
        public string Detail { get; set; }
    }
}
