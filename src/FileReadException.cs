/*
 * Wraps another exception and, when turned into a string, prints the stored file name on one line
 * followed by the wrapped exception's own text.
 */
using System;

public class FileReadException : Exception
{
    private Exception basicExceptionInfo;
    public string fileName = string.Empty;


    public FileReadException(Exception exception)
    {
        basicExceptionInfo = exception;
    }

    public override string ToString()
    {
        return string.Format("File Name : {0}\r\n{1}", fileName, basicExceptionInfo.ToString());
    }
}
