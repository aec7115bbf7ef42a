using UnityEngine;
using System.Net;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using ApiProtocol;
using ApiProtocol.Client;
using System.Threading;

/// <summary>
/// Ftp Url문서: https://msdn.microsoft.com/ko-kr/library/system.net.ftpwebrequest(v=vs.110).aspx
/// </summary>
public class FtpClient
{
    string host, user, pass;
    FtpWebRequest ftpRequest;
    FtpWebResponse ftpResponse;
    Stream ftpStream;
    int bufferSize = 1024;

    public FtpClient(string hostIP, string userName, string password)
    {
        if (hostIP.IndexOf("ftp://") < 0)
            hostIP = string.Format("ftp://{0}", hostIP);

        host = hostIP;
        user = userName;
        pass = password;
    }

    public FtpStatusCode ResponseCode
    {
        get { return (ftpResponse != null) ? (FtpStatusCode)ftpResponse.StatusCode : (FtpStatusCode)0; }
    }

    public bool IsError { get; private set; }
    public Exception exception { get; private set; }

    private FtpWebRequest GetFtpRequest(string path)
    {
        SetResultState(false);

        var request_url = string.Format("{0}/{1}", host, path);
        Uri url = new Uri(request_url);
        var ftp = (FtpWebRequest)FtpWebRequest.Create(url);
        ftp.Credentials = new NetworkCredential(user, pass);
        ftp.UseBinary = true;
        ftp.UsePassive = true;
        ftp.KeepAlive = false;

        return ftp;
    }

    void LogResponse(FtpWebResponse response)
    {
        string info = null;
        info = string.Format("Length : {0} / Code : {1} / Desc : {2}", response.ContentLength, response.StatusCode, response.StatusDescription);
    }

    void SetResultState(bool is_error, Exception ex = null)
    {
        IsError = is_error;
        exception = ex;
    }

    public bool Download(string remoteFile, string localFile)
    {
        try
        {
            ftpRequest = GetFtpRequest(remoteFile);
            ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            ftpStream = ftpResponse.GetResponseStream();
            FileStream localFileStream = new FileStream(localFile, System.IO.FileMode.Create);

            byte[] byteBuffer = new byte[bufferSize];
            while (true)
            {
                int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                if (bytesRead <= 0)
                    break;

                localFileStream.Write(byteBuffer, 0, bytesRead);
            }

            localFileStream.Close();
            ftpStream.Close();
            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return true;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return false;
    }

    public byte[] DownloadBytes(string remoteFile)
    {
        try
        {
            ftpRequest = GetFtpRequest(remoteFile);
            ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            ftpStream = ftpResponse.GetResponseStream();
            MemoryStream outputStream = new MemoryStream();

            byte[] byteBuffer = new byte[bufferSize];
            while (true)
            {
                int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                if (bytesRead <= 0)
                    break;

                outputStream.Write(byteBuffer, 0, bytesRead);
            }

            LogResponse(ftpResponse);
            ftpStream.Close();
            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return outputStream.ToArray();
        }
        catch (WebException ex)
        {
            ftpResponse = (FtpWebResponse)ex.Response;
            SetResultState(true, ex);
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return null;
    }

    public bool Upload(string remoteFile, string localFile)
    {
        try
        {
            ftpRequest = GetFtpRequest(remoteFile);
            ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
            ftpStream = ftpRequest.GetRequestStream();
            FileStream localFileStream = new FileStream(localFile, System.IO.FileMode.Open);

            byte[] byteBuffer = new byte[bufferSize];
            while (true)
            {
                int bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);
                if (bytesSent <= 0)
                    break;

                ftpStream.Write(byteBuffer, 0, bytesSent);
            }

            localFileStream.Close();
            ftpStream.Close();
            ftpRequest = null;
            SetResultState(false);
            return true;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return false;
    }

    public bool UploadBytes(string remoteFile, byte[] uploadBytes)
    {
        try
        {
            ftpRequest = GetFtpRequest(remoteFile);
            ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
            ftpStream = ftpRequest.GetRequestStream();
            ftpStream.Write(uploadBytes, 0, uploadBytes.Length);
            ftpStream.Close();
            ftpRequest = null;
            SetResultState(false);
            return true;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return false;
    }

    public bool Delete(string deleteFile)
    {
        try
        {
            ftpRequest = GetFtpRequest(deleteFile);
            ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return true;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return false;
    }

    public bool Rename(string currentFileNameAndPath, string newFileName)
    {
        try
        {
            ftpRequest = GetFtpRequest(currentFileNameAndPath);
            ftpRequest.Method = WebRequestMethods.Ftp.Rename;
            ftpRequest.RenameTo = newFileName;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return true;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return false;
    }

    public bool CreateDirectory(string newDirectory)
    {
        try
        {
            ftpRequest = GetFtpRequest(newDirectory);
            ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            LogResponse(ftpResponse);
            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return true;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return false;
    }

    public long GetFileModifiedDateTime(string fileName)
    {
        try
        {
            ftpRequest = GetFtpRequest(fileName);
            ftpRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            long time = ftpResponse.LastModified.Ticks;
            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return time;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return -1;
    }

    public long GetFileSize(string fileName)
    {
        try
        {
            ftpRequest = GetFtpRequest(fileName);
            ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            LogResponse(ftpResponse);
            long size = ftpResponse.ContentLength;
            ftpResponse.Close();
            ftpRequest = null;
            SetResultState(false);
            return size;
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return -1;
    }

    public string[] DirectoryListSimple(string directory)
    {
        try
        {
            ftpRequest = GetFtpRequest(directory);
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            ftpStream = ftpResponse.GetResponseStream();
            StreamReader ftpReader = new StreamReader(ftpStream);
            string directoryRaw = null;

            directoryRaw = ftpReader.ReadToEnd();
            directoryRaw = directoryRaw.Replace("\r", string.Empty).TrimEnd();

            ftpReader.Close();
            ftpStream.Close();
            ftpResponse.Close();
            ftpRequest = null;

            SetResultState(false);
            return directoryRaw.Split("\n".ToCharArray());
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return null;
    }

    public string[] DirectoryListDetailed(string directory)
    {
        try
        {
            ftpRequest = GetFtpRequest(directory);
            ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;

            ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            ftpStream = ftpResponse.GetResponseStream();
            StreamReader ftpReader = new StreamReader(ftpStream);
            string directoryRaw = null;

            directoryRaw = ftpReader.ReadToEnd();
            directoryRaw = directoryRaw.Replace("\r", string.Empty).TrimEnd();

            ftpReader.Close();
            ftpStream.Close();
            ftpResponse.Close();
            ftpRequest = null;

            SetResultState(false);
            return directoryRaw.Split("\n".ToCharArray());
        }
        catch (Exception ex) { SetResultState(true, ex); }
        return null;
    }
}

public class NetworkManager : UnitySingleton<NetworkManager>
{
    #region Ftp Info
    // Setting: FTP_HOST points the cloud save at another server (the runs use 127.0.0.1).
    static string FtpHost => Environment.GetEnvironmentVariable("FTP_HOST") ?? "ftp://ftp.example";
    const string FtpID = "ftp_user";
    const string FtpPW = "<FTP_PASSWORD>";
    #endregion

    public const int HTTP_REQUEST_TIMEOUT = 45;

    public const string AppID = "<APP_ID>";
    public const string AppKey = "<APP_KEY>";

    ApiMessageHandler apiMessageHandler = new ApiMessageHandler();

    #region Protocol Api
    /// <summary>
    /// 결제 전 주문 생성 API
    /// </summary>
    public void ApiPayOrder(ApiPayOrderRequest request, System.Action<ApiResult, ApiPayOrderNotify> onComplete)
    {
        StartCoroutine(apiMessageHandler.ApiPayOrder(request, onComplete));
    }

    /// <summary>
    /// 결제 취소 API
    /// </summary>
    public void ApiPayCancel(ApiPayCancelRequest request, System.Action<ApiResult, ApiPayCancelNotify> onComplete)
    {
        StartCoroutine(apiMessageHandler.ApiPayCancel(request, onComplete));
    }

    /// <summary>
    /// 결제 완료 API
    /// </summary>
    public void ApiPayComplete(ApiPayCompleteRequest request, System.Action<ApiResult, ApiPayCompleteNotify> onComplete)
    {
        StartCoroutine(apiMessageHandler.ApiPayComplete(request, onComplete));
    }
    #endregion

    public void FtpUseInfoUpload(string user_id, UserInfoData userinfo, System.Action<FtpUserResult> onComplete)
    {
        user_id = user_id.Replace(":", "_");
        FtpUserResult ftpResult = new FtpUserResult();
        ftpResult.is_complete = false;
        ftpResult.ftpClient = new FtpClient(FtpHost, FtpID, FtpPW);
        ftpResult.userInfo = userinfo;
        ftpResult.ftpPath = string.Format("{0}_userinfo.dat", user_id);

        Thread ftpThread = new Thread(FtpUserInfoUploadProc);
        ftpThread.IsBackground = true;
        ftpThread.Start(ftpResult);
        StartCoroutine(FtpThreadCheck(ftpResult, () =>
        {
            if (onComplete != null)
                onComplete(ftpResult);
        }));
    }

    public void FtpUserInfoDownload(string user_id, System.Action<FtpUserResult> onComplete)
    {
        user_id = user_id.Replace(":", "_");
        FtpUserResult ftpResult = new FtpUserResult();
        ftpResult.is_complete = false;
        ftpResult.ftpClient = new FtpClient(FtpHost, FtpID, FtpPW);
        ftpResult.userInfo = null;
        ftpResult.ftpPath = string.Format("{0}_userinfo.dat", user_id);

        Thread ftpThread = new Thread(FtpUserInfoDownloadProc);
        ftpThread.IsBackground = true;
        ftpThread.Start(ftpResult);
        StartCoroutine(FtpThreadCheck(ftpResult, () =>
        {
            if (onComplete != null)
                onComplete(ftpResult);
        }));
    }

    private void FtpUserInfoUploadProc(object ftp_result)
    {
        var ftpResult = (FtpUserResult)ftp_result;
        var ftpClient = ftpResult.ftpClient;

        try
        {
            string json = JsonHelper.SerializeObject(ftpResult.userInfo);
            byte[] bytes = CryptUtil.AesEncrypt(Encoding.UTF8.GetBytes(json), "<AES_KEY>", 256);
            ftpClient.UploadBytes(ftpResult.ftpPath, bytes);
            ftpResult.is_success = !ftpClient.IsError;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        ftpResult.is_complete = true;
    }

    private void FtpUserInfoDownloadProc(object ftp_result)
    {
        var ftpResult = (FtpUserResult)ftp_result;
        var ftpClient = ftpResult.ftpClient;

        ftpResult.userInfo = null;
        ftpResult.is_success = false;

        try
        {
            var bytes = ftpClient.DownloadBytes(ftpResult.ftpPath);
            if (ftpClient.IsError)
            {
                if (ftpClient.ResponseCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    ftpResult.is_success = true;
                }
            }
            else if (bytes != null)
            {
                var decript = CryptUtil.AesDecrypt(bytes, "<AES_KEY>", 256);
                string json = Encoding.UTF8.GetString(decript);
                ftpResult.userInfo = JsonHelper.DeserializeObject<UserInfoData>(json);

                ftpResult.is_success = true;
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        ftpResult.is_complete = true;
    }

    IEnumerator FtpThreadCheck(FtpUserResult ftpresult, System.Action onFinish)
    {
        yield return null;

        while (ftpresult.is_complete == false)
        {
            yield return null;
        }

        yield return null;

        if (onFinish != null)
            onFinish();
    }

    protected override void Init()
    {
        apiMessageHandler.SetAppKey(AppID, AppKey);
        string serverUrl = "https://api.example:3100/Protocol.aspx";
        apiMessageHandler.SetServerUrl(serverUrl);
        apiMessageHandler.HTTP_REQUEST_TIMEOUT = HTTP_REQUEST_TIMEOUT;

        Debug.Log("Api Message url = " + serverUrl);
    }
}
