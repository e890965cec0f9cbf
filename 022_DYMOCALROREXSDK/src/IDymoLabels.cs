/*
 * Declares the label-content COM interfaces: IDymoLabels holds the address, field, text and image
 * members, IDymoLabels2 adds a clipboard image paste, and IDymoLabels3 adds an image URL setter,
 * each inheriting the one before under its own GUID.
 */
using System;
using System.Runtime.InteropServices;
    
namespace DYMO.CALROREX.SDK
{
    [
        Guid("3AAD7660-8F83-11D2-8E5D-00A02415E90F")
    ]
    public interface IDymoLabels
    {
        [DispId(1)]
        bool SetAddress(long AddrIdx, string Address);

        [DispId(2)]
        bool SetField(string Field, string Text);

        [DispId(3)]
        void PostNet(long Index, string Position);

        [DispId(4)]
        string GetText(string Field);

        [DispId(5)]
        string GetObjectNames(bool bVariableOnly);

        [DispId(6)]
        long AddressFieldCount { get; }

        /// <summary>
        /// DispIds jump from 6 to 201 within this one interface; callers bind by these numbers, so
        /// they must stay as they are.
        /// </summary>
        [DispId(201)]
        bool PasteFromClipboard(string ObjectName);

        [DispId(202)]
        bool SetImageFile(string ObjectName, string FileName);

    }
    [
        Guid("C07C156E-123D-415A-9DB6-20E7827044F5")
    ]
    public interface IDymoLabels2 : IDymoLabels
    {
        [DispId(301)]
        bool PasteImageFromClipboard(string ObjectName);
    }

    [
        Guid("5852B223-B74A-49E5-AC25-A6E1B1353E41")
    ]
    public interface IDymoLabels3 : IDymoLabels2
    {
        [DispId(401)]
        bool SetImageURL(string ObjectName, string imageURL, string imageTypeStr);
    }

}
