/*
 * Declares the WCF web contract for the printing service. GET operations bind their arguments from
 * the query string through each UriTemplate and return JSON. POST operations receive the raw
 * request body as a Stream with a bare body style, so the implementation parses the parameters
 * itself.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace DYMO.CALROREX.Printing.Service
{
  [ServiceContract]
  public interface IDymoPrintingService
  {
    [OperationContract]
    [WebGet(UriTemplate = "StatusConnected", ResponseFormat = WebMessageFormat.Json)]
    bool CheckServiceStatus();

    /// <summary>
    /// Because the body style is bare and the result is a Stream, the response body is written
    /// as-is rather than serialized to JSON.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = "Check", BodyStyle = WebMessageBodyStyle.Bare)]
    Stream Check();

    [OperationContract]
    [WebGet(UriTemplate = "GetPrinters", ResponseFormat = WebMessageFormat.Json)]
    string GetPrinters();

    /// <summary>
    /// The braces bind the query value to the fileName parameter by name.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = "OpenLabelFile?fileName={fileName}", ResponseFormat = WebMessageFormat.Json)]
    string OpenLabelFile(string fileName);

    /// <summary>
    /// The request body arrives as a Stream, so its format is up to the implementation.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", UriTemplate = "PrintLabel", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
    bool PrintLabel(Stream data);

    [OperationContract]
    [WebInvoke(Method = "POST", UriTemplate = "PrintLabel2", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
    bool PrintLabel2(Stream data);

    [OperationContract]
    [WebInvoke(Method = "POST", UriTemplate = "RenderLabel", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json)]
    string RenderLabel(Stream data);

    [OperationContract]
    [WebGet(UriTemplate = "LoadImageAsPngBase64?imageUri={imageUri}", ResponseFormat = WebMessageFormat.Json)]
    string LoadImageAsPngBase64(string imageUri);
  }
}
