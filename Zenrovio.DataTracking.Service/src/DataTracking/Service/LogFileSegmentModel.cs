/*
 * Holds one segment of a file's bytes together with the file name, a token and a flag marking the
 * final segment. The constructor sets all four.
 */
namespace Zenrovio.DataTracking.Service;

public class LogFileSegmentModel
{
    public LogFileSegmentModel(string token, byte[] data, bool isLastSegment, string fileName)
    {
        FileName = fileName;
        Data = data;
        IsLastSegment = isLastSegment;
        Token = token;
    }

    public string FileName { get; set; }
    public byte[] Data { get; set; }
    public bool IsLastSegment { get; set; }
    public string Token { get; set; }
}
