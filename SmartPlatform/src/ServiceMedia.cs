/*
 * Downloads a file from the user's program storage in two steps. A call without FilePart returns
 * the name, size and MD5 of the file, so the caller can plan its chunks and check the result. A
 * call with FilePart returns the chunk of FileBuffer bytes that starts at FilePart times
 * FileBuffer, encoded as Base64.
 */
using System;
using System.IO;

internal static class ServiceMedia
{
    #region Initial
    public static void Initial()
    {
        Application.AddService("platform.ServiceUpload", "ServiceUpload", (BaseOnPage)ServiceUpload, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/upload/");
        Application.AddService("platform.ServiceDownload", "ServiceDownload", (BaseOnPage)ServiceDownload, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/download/");
    }
    #endregion

    #region Upload
    public static ActionResult ServiceUpload(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new(ResultType.Ok);
    }
    #endregion

    #region Download
    public static ActionResult ServiceDownload(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["FileName"] == null)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.SaveLog, Titles.Download, Messages.ErrorNotEnoughParam, "FileName");
            return new(Application.Message(Messages.ErrorNotEnoughParam));
        }
        string fileName = BaseDetail["FileName"].ToString();
        // The name is resolved through the program's file mapping for this user, and the existence
        // check below runs on the mapped path.
        string filePath = User.Program(RunOption).Files.MapPath(User, fileName);
        if (!File.Exists(filePath))
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.SaveLog, Titles.Download, Messages.ErrorFindFile, "FileName:" + fileName);
            return new(User.Message(Messages.ErrorFindFile));
        }
        long fileSize = new FileInfo(filePath).Length;
        if (BaseDetail["FilePart"] == null)
        {
            #region File Info
            using (Parameters textData = new Parameters())
            {
                textData.Add("FileName", fileName);
                textData.Add("FileSize", fileSize.ToString());
                textData.Add("FileMd5", Code.Md5File(filePath));
                return new(DetailCompiler.SaveToJson(textData, DataType.Json, '\"'));
            }
            #endregion
        }
        else
        {
            #region Read File
            // A value that fails to parse leaves zero, so a call whose FilePart does not parse
            // reads from the start of the file.
            int.TryParse(BaseDetail["FilePart"].ToString(), out int filePart);
            int.TryParse(BaseDetail["FileBuffer"].ToString(), out int fileBuffer);
            // Rejects chunks that start past the end. With a size of 2500 and a buffer of 1000,
            // part 2 starts at 2000 and is allowed, while part 3 starts at 3000 and is rejected. A
            // start equal to the size passes and returns empty data.
            if (filePart < 0 || fileBuffer < 0 || filePart * fileBuffer > fileSize)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.SaveLog, Titles.Download, Messages.ErrorConvertData, "FileName:" + fileName + "FilePart:" + filePart.ToString() + " FileBuffer:" + fileBuffer.ToString());
                return new(Application.Message(Messages.ErrorOpenFile));
            }
            using (Parameters textData = new Parameters())
            {
                int fileStart = filePart * fileBuffer;
                byte[] fileData = new byte[fileBuffer];
                // FileShare.ReadWrite lets the file be opened even while other handles are reading
                // it or writing to it.
                using (FileStream readStream = new(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    readStream.Seek(fileStart, SeekOrigin.Begin);
                    // The last chunk can be short: part 2 in the example above reads only 500
                    // bytes, and realBytes limits the Base64 output to those bytes.
                    int realBytes = readStream.Read(fileData, 0, fileBuffer);

                    textData.Add("FileName", fileName);
                    textData.Add("FileSize", fileSize.ToString());
                    textData.Add("FilePart", filePart.ToString());
                    textData.Add("FileBuffer", fileBuffer.ToString());
                    textData.Add("FileData", Convert.ToBase64String(fileData, 0, realBytes));
                    return new(DetailCompiler.SaveToJson(textData, DataType.Json, '\"'));
                }
            }
            #endregion
        }
    }
    #endregion

}
