/// <summary>
/// Holds a server reply envelope: an int status, a content string, and an error code and message.
/// Each is a get/set property over a private field; status defaults to 0 and the strings to null
/// until set.
/// </summary>
public class ResponseObj {
    private int Status;
    private string ErrorMessage;
    private string Content;
    private string ErrorCode;

    public string errorMessage {
        get { return ErrorMessage; }
        set { ErrorMessage = value; }
    }

    public int status {
        get { return Status; }
        set { Status = value; }
    }

    public string content {
        get { return Content; }
        set { Content = value; }
    }

    public string errorCode {
        get { return ErrorCode; }
        set { ErrorCode = value; }
    }
}
