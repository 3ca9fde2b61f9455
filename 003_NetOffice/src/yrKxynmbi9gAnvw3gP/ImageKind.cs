namespace yrKxynmbi9gAnvw3gP
{
    /// <summary>
    /// Picture kinds, numbered as NPOI's PictureType, since callers cast to it and pass the value
    /// as the picture format. NPOI has no icon kind: an icon goes in as the DIB it holds.
    /// </summary>
    internal enum ImageKind
    {
        EMF = 2,
        WMF = 3,
        JPEG = 5,
        PNG = 6,
        DIB = 7,
        GIF = 8,
        TIFF = 9,
        BMP = 11,
        ICON = DIB
    }
}
