namespace Support {
    /// <summary>
    /// The starting value of an image of a group before the rows are read: a new, empty image.
    /// </summary>
    public static class UpimageDetaHolder {
        public static Model.Belrator_UpimageDetaModel UpimageDeta {
            get {
                return new Model.Belrator_UpimageDetaModel();
            }
        }
    }
}
