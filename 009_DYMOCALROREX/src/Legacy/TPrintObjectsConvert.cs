using System;
using System.Windows.Media;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Legacy;
using System.IO;

namespace DYMO.CALROREX.Legacy
{
    public struct TLineObj : IPrintObject
    {
        public TPrintObject printObj;
        public byte LineOrient;
        public byte Thickness;
        public Int32 Length;
        public Color LineColor;

        public void Read(BinaryReader reader, UInt16 vMajor, UInt16 vMinor)
        {
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            LineOrient = reader.ReadByte();
            Thickness = reader.ReadByte();
            Length = reader.ReadInt32();
            LineColor = LWLReader.ReadPascalTColor(reader);

#if DEBUG
            System.Diagnostics.Debug.WriteLine("TLineObj read");
#endif
        }

        public TPrintObject PrintObject
        {
            get { return printObj; }
        }

        public LabelObject Convert()
        {
            ShapeObject line;
            if (LineOrient == (byte)TLineOrient.loHorizontal)
                line = new ShapeObject(printObj.name, Colors.White, Colors.Black, "", ShapeType.HorizontalLine);
            else
                line = new ShapeObject(printObj.name, Colors.White, Colors.Black, "", ShapeType.VerticalLine);

            //Get thickness width
            line.LineWidth = LWLReader.PascalTThicknessToDouble(Thickness);
            line.ForegroundColor = LineColor;
            line.IsMirrored = false;
            line.IsVariable = false;
            line.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);

            return line;
        }
    }

    public struct TBarcodeObj : IPrintObject
    {
        public TPrintObject printObj;
        public string Text;
        public FontInfo Font;
        public string Name;
        public Int32 Rotation;
        public Int32 Type;
        public Int32 HumanReadable;
        public Int32 Ratio;
        public byte Alignment;

        public void Read(BinaryReader reader, UInt16 vMajor, UInt16 vMinor)
        {
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            Text = LWLReader.ReadPascalString(reader);
            Font = LWLReader.ReadPascalStringAsFontInfo(reader);
            Name = LWLReader.ReadPascalString(reader);
            Rotation = reader.ReadInt32();
            Type = reader.ReadInt32();
            HumanReadable = reader.ReadInt32();
            Ratio = reader.ReadInt32();
            Alignment = reader.ReadByte();

#if DEBUG
            System.Diagnostics.Debug.WriteLine("TBarcodeObj read");
#endif
        }

        public TPrintObject PrintObject
        {
            get { return printObj; }
        }

        public LabelObject Convert()
        {

            BarcodeObject barcode = new BarcodeObject(
                printObj.name,
                LWLReader.PascalBarcodeTypeToCommonType(Type),
                Text,
                LWLReader.PascalBarcodeSizeToCommonType(Ratio),
                LWLReader.PascalHRPositionToCommonType(HumanReadable)
                );

            barcode.BarcodeHRTFont = Font;
            barcode.BarcodeAlignment = LWLReader.PascalJustifyEnumToCommonAlignment(Alignment);

            //Use linked object
            barcode.LinkedObjectName = Name;
            barcode.IsMirrored = false;
            barcode.IsVariable = false;
            barcode.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);

            //need to embedd the HRT inside the barcode image if we are dealing with UPCA barcode because of the check digit
            // that is build into the central part of the HRT
            if (IsUpsEanBarcode(barcode.BarcodeType))
            {
                barcode.HRTEmbedding = BarcodeRenderer.HRTEmbedding.Half;
                barcode.BarcodeHRTFontCheckSum = Font;
            }

            return barcode;
        }

        private bool IsUpsEanBarcode(BarcodeType type)
        {
            if (type == BarcodeType.UpcA || type == BarcodeType.UpcE || type == BarcodeType.Ean8 || type == BarcodeType.Ean13)
                return true;

            return false;
        }
    }

    public struct TCounterObj : IPrintObject
    {
        public TPrintObject printObj;
        public TTextBlock   textBlock;
        public string PreText;
        public string PostText;
        public Int32 Seed;
        public Int32 Value;
        public Int32 FormatWidth;
        public Int32 Increment;
        public byte BLeadingZeros;

        public void Read(BinaryReader reader, UInt16 vMajor, UInt16 vMinor)
        {
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            textBlock = new TTextBlock();
            textBlock.Read(reader, vMajor, vMinor);

            PreText = LWLReader.ReadPascalString(reader);
            PostText = LWLReader.ReadPascalString(reader);
            Seed = reader.ReadInt32();
            Value = reader.ReadInt32();
            FormatWidth = reader.ReadInt32();
            Increment = reader.ReadInt32();
            BLeadingZeros = reader.ReadByte();

#if DEBUG
            System.Diagnostics.Debug.WriteLine("TCounterObj read");
#endif
        }

        public TPrintObject PrintObject
        {
            get { return printObj; }
        }

        public LabelObject Convert()
        {
            CounterObject counter = new CounterObject(printObj.name);

            counter.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);
            counter.IsMirrored = textBlock.FMirrored == 1;
            counter.ForegroundColor = textBlock.TextColor;
            counter.BackgroundColor = textBlock.BackgroundColor;
            counter.HorizontalAlignment = LWLReader.PascalJustifyEnumToTextAlignment(textBlock.FJustify);
            counter.VerticalAlignment = LWLReader.PascalJustifyVertEnumToTextVerticalAlignment(textBlock.FJustifyVert);
            counter.Verticalized = textBlock.FVerticalText == 1;
            counter.IsVariable = false;
            counter.FitMode = (textBlock.FShrinkToFit == 1 ? TextFitMode.ShrinkToFit : TextFitMode.AlwaysFit);

            counter.PreText = PreText;
            counter.PostText = PostText;
            counter.Start = Seed;
            counter.Increment = Increment;
            counter.FormatWidth = FormatWidth;
            counter.UseLeadingZeros = BLeadingZeros == 1;

            return counter;
        }
    }

    public struct TDateTimeObj : IPrintObject
    {
        public TPrintObject printObj;
        public TTextBlock textBlock;
        public string PreText;
        public string PostText;
        public Int32 DateFormat;
        public byte IncludeTime;
        public byte B24Hours;

        public void Read(BinaryReader reader, UInt16 vMajor, UInt16 vMinor)
        {
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            textBlock = new TTextBlock();
            textBlock.Read(reader, vMajor, vMinor);

            PreText = LWLReader.ReadPascalString(reader);
            PostText = LWLReader.ReadPascalString(reader);
            DateFormat = reader.ReadInt32();
            IncludeTime = reader.ReadByte();
            B24Hours = reader.ReadByte();

#if DEBUG
            System.Diagnostics.Debug.WriteLine("TDateTimeObj read");
#endif
        }

        public TPrintObject PrintObject
        {
            get { return printObj; }
        }

        public LabelObject Convert()
        {
            DateTimeObject dateTime = new DateTimeObject(printObj.name);

            dateTime.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);
            dateTime.IsMirrored = textBlock.FMirrored == 1;
            dateTime.ForegroundColor = textBlock.TextColor;
            dateTime.BackgroundColor = textBlock.BackgroundColor;
            dateTime.HorizontalAlignment = LWLReader.PascalJustifyEnumToTextAlignment(textBlock.FJustify);
            dateTime.VerticalAlignment = LWLReader.PascalJustifyVertEnumToTextVerticalAlignment(textBlock.FJustifyVert);
            dateTime.Verticalized = textBlock.FVerticalText == 1;
            dateTime.IsVariable = false;
            dateTime.FitMode = (textBlock.FShrinkToFit == 1 ? TextFitMode.ShrinkToFit : TextFitMode.AlwaysFit);

            dateTime.PreText = PreText;
            dateTime.PostText = PostText;
            dateTime.Format = LWLReader.PascalDateTimeToDateTime(DateFormat, IncludeTime == 1, B24Hours == 1);
            dateTime.IncludeTime = IncludeTime == 1;
            dateTime.Use24HourTime = B24Hours == 1;

            return dateTime;
        }
    }

    public struct TCircularTextObj : IPrintObject
    {
        public TPrintObject printObj;
        public TCircularTextBlock textBlock;
        public byte BVariable;

        public void Read(BinaryReader reader, UInt16 vMajor, UInt16 vMinor)
        {
            printObj = new TPrintObject();
            printObj.Read(reader, vMajor, vMinor);

            textBlock = new TCircularTextBlock();
            textBlock.Read(reader, vMajor, vMinor);
            BVariable = reader.ReadByte();

#if DEBUG
            System.Diagnostics.Debug.WriteLine("TCircularTextObj read");
#endif
        }

        public TPrintObject PrintObject
        {
            get { return printObj; }
        }

        public LabelObject Convert()
        {
            CircularTextObject circ = new CircularTextObject(printObj.name, textBlock.Text, textBlock.font1);

            circ.Rotation = LWLReader.PascalRotationEnumToRotation(printObj.FRotation);

            circ.IsMirrored = textBlock.FMirrored == 1;
            circ.ForegroundColor = textBlock.TextColor;
            circ.BackgroundColor = textBlock.BackgroundColor;

            circ.IsVariable = false;
            circ.StartAngle = 0.0f;

            if (textBlock.FDisplayMode == (int)TDisplayMode.dmFIX360)
            {
                circ.Mode = CircularTextObject.DysplayMode.ArcTextTop;
                circ.CircleAlignment = CircularTextObject.CircleTextAlignment.CenterAtTop;
            }
            else if (textBlock.FDisplayMode == (int)TDisplayMode.dmFIX360_REV)
            {
                circ.Mode = CircularTextObject.DysplayMode.ArcTextTop;
                circ.CircleAlignment = CircularTextObject.CircleTextAlignment.CenterAtBottom;
            }
            else if (textBlock.FDisplayMode == (int)TDisplayMode.dmFIT360)
            {
                circ.Mode = CircularTextObject.DysplayMode.CircularText;
                circ.CircleAlignment = CircularTextObject.CircleTextAlignment.CenterAtTop;
            }
            else if (textBlock.FDisplayMode == (int)TDisplayMode.dmFIT360_REV)
            {
                circ.Mode = CircularTextObject.DysplayMode.ArcTextBottom;
                circ.CircleAlignment = CircularTextObject.CircleTextAlignment.CenterAtBottom;
            }

            if(textBlock.FCenteredOnLabel == 1)
            {
                circ.TextAlignment = TextAlignment.Center;
                circ.VerticalAlignment = TextVerticalAlignment.Middle;
            }
            else
            {
                circ.TextAlignment = TextAlignment.Left;
                circ.VerticalAlignment = TextVerticalAlignment.Middle;
            }
            
            return circ;
        }
    }
}
