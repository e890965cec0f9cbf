using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace DYMO.CALROREX.Printing.Service
{
  /// <summary>
  /// Contract between the web service and the platform layer. The label XML passed to PrintLabel,
  /// PrintLabel2 and RenderLabel is meant to come from OpenLabelFile, and printParamsXml from
  /// GetPrintParamsXml, even when it is empty of model-specific values. The host methods take
  /// certificate serial numbers and a set of candidate ports. SetupHostSSL and ValidateHostPorts
  /// return ports rather than a flag, so a caller should use the returned ports and not assume
  /// every input port is usable.
  /// </summary>
  public interface ICalrorexPlatformFramework
  {

    #region Interface methods

    /// <summary>
    /// Tests validity of our service via existance of our printer port.
    /// </summary>
    /// <returns></returns>
    bool CheckServiceStatus();

    /// <summary>
    /// Get the list of printers installed.
    /// </summary>
    /// <returns>
    /// PrinterInfo json array
    /// </returns>
    string GetPrinters();

    /// <summary>
    /// Get the JSON encoded XML for label data
    /// </summary>
    /// <param name="fileName">Filename with full path to read from. File must have been previously verified by Verify</param>
    /// <returns>Label XML with meta data at correct data location</returns>
    string OpenLabelFile(string fileName);

    /// <summary>
    /// Print the specified label file on the specified printer.
    /// </summary>
    /// <param name="printerName">Printer to print to.</param>
    /// <param name="printParamsXml">Use GetPrintParamsXml to generate, even if you don't have a printer model specific parametrs to pass</param>
    /// <param name="labelXml">XML of label to print. Use OpenLabelFile to load and verify.</param>
    /// <param name="labelSetXml">Label set (i.e. data to fill into label) to print.</param>
    void PrintLabel(string printerName, string printParamsXml, string labelXml, string labelSetXml);

    /// <summary>
    /// Print the specified label file on the specified printer.
    /// </summary>
    /// <param name="printerName">Printer to print to.</param>
    /// <param name="printParamsXml">Use GetPrintParamsXml to generate, even if you don't have a printer model specific parametrs to pass</param>
    /// <param name="labelXml">XML of label to print. Use OpenLabelFile to load and verify.</param>
    /// <param name="labelSetXml">Label set (i.e. data to fill into label) to print.</param>
    void PrintLabel2(string printerName, string printParamsXml, string labelXml, string labelSetXml);

    /// <summary>
    /// Renders the label in the base64 encoded PNG format.
    /// If no printer name is specified, the default printer is used.
    /// </summary>
    /// <param name="labelXml">The label XML. Use OpenLabelFile to load and verify.</param>
    /// <param name="renderParamsXml">Additional ParamsXml.</param>
    /// <param name="printerName">The label printer name.</param>
    /// <returns></returns>
    string RenderLabel(string labelXml, string renderParamsXml, string printerName);

    /// <summary>
    /// Loads the image from specified source. 
    /// Convert the image to PNG and return it as a Base64 encoded string.
    /// </summary>
    /// <param name="imageUri">The URI of the image.</param>
    /// <returns></returns>
    string LoadImageAsPngBase64(string imageUri);

    /// <summary>
    /// Verify and install SSL certs for the host and the specified ports.
    /// </summary>
    /// <param name="rootCert"></param>
    /// <param name="exchangeCert"></param>
    /// <param name="host"></param>
    /// <param name="servicePath"></param>
    /// <param name="inPorts"></param>
    /// <returns></returns>
    IEnumerable<int> SetupHostSSL(X509Certificate2 rootCert, X509Certificate2 exchangeCert, string host, string servicePath, IEnumerable<int> inPorts);

    /// <summary>
    /// Cleanup host certificates and ports.
    /// </summary>
    /// <param name="rootSerial">Serial number of the root certificate to clean.</param>
    /// <param name="exchangeSerial">Serial number of the exchange certificate to remove from certificate store.</param>
    /// <param name="host">Hostname.</param>
    /// <param name="servicePath">Path to service.</param>
    /// <param name="inPorts">Port numbers allocated to service.</param>
    /// <returns></returns>
    bool CleanupHost(string rootSerial, string exchangeSerial, string host, string servicePath, IEnumerable<int> inPorts);

    /// <summary>
    /// Validate and repair certificates if details not matching what's expected.
    /// </summary>
    /// <param name="rootSerial"></param>
    /// <param name="exchangeSerial"></param>
    /// <param name="host"></param>
    /// <param name="servicePath"></param>
    /// <param name="inPorts"></param>
    /// <returns></returns>
    bool RepairHost(string rootSerial, string exchangeSerial, string host, string servicePath, IEnumerable<int> inPorts);

    /// <summary>
    /// Validate that required certificates are installed correctly.
    /// </summary>
    /// <param name="rootSerial">Serial number of the root certificate.</param>
    /// <param name="exchangeSerial">Serial number of the exchange certificate.</param>
    void ValidateHostCertificates(string rootSerial, string exchangeSerial);

    /// <summary>
    /// Validate port assignment to allow TCP listening on each port.
    /// </summary>
    /// <param name="exchangeSerial">Serial number of the exchange certificate.</param>
    /// <param name="inPorts">Input ports to validate.</param>
    /// <returns></returns>
    IEnumerable<int> ValidateHostPorts(string exchangeSerial, IEnumerable<int> inPorts);

    /// <summary>
    /// Test if given port is open for TCP listening.
    /// </summary>
    /// <param name="port">Port number to test.</param>
    /// <returns>True if port is open.</returns>
    bool IsPortOpen(int port);

    #endregion

    #region Interface properties

    /// <summary>
    /// Returns true if service was auto-started.
    /// </summary>
    bool IsAutoStarted { get; }

    #endregion
  }

}
