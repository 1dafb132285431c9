namespace GameJSON
{
    /// <summary>
    /// An image shown on the loading dialog; floorId 0 is shown anywhere, type 1 on floor
    /// complete, other types on floor enter.
    /// </summary>
    public class LoadingDialogImage
    {
        public string imgUrl;
        public string url;
        public int floorId;
        public int type;
        public int startTime;
        public long endTime;
    }
}
