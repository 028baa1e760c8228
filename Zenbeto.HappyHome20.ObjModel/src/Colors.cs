/*
 * Converts colours between RGB, RGBW, HSV, CIE XYZ and xyY, and lets an HSV value travel as JSON
 * text or as a packed double. HSV conversions to and from RGB go through System.Drawing.Color, XYZ
 * conversions use the sRGB matrix and gamma curve, and xyY is derived from XYZ. SetY runs HSV to
 * RGB to XYZ to xyY, swaps the Y luminance, then converts back through XYZ and RGB to HSV. RGBW
 * moves the grey part shared by all three channels into white, and adds it back on the return
 * trip.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct RGB
    {
        public byte R, G, B;
        /// <summary>
        /// Each read allocates a new array, so writing into it does not change the struct.
        /// </summary>
        public byte[] Rgb => new byte[] { R, G, B };

    }

    public struct RGBW
    {
        public byte R, G, B, W;
        public byte[] Rgbw => new byte[] { R, G, B, W };
    }
    
    [JsonObject]
    [JsonConvertible]
    public struct HSV : IConvertible
    {
        public static readonly JsonSerializerSettings CamelCasizer = new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        /// <summary>
        /// H is in degrees from 0 to 360, and S and V run from 0 to 1, which is what RGBtoHSV
        /// produces and HSVtoRGB expects.
        /// </summary>
        public double H, S, V;

        /// <summary>
        /// Packs H scaled to 0-255 into the low byte, S*255 into the second byte and V*255 into the
        /// third. For example, H 120, S 1, V 1 gives 85 + 255*256 + 255*65536 = 16777045, which
        /// FromDouble turns back into the same values.
        /// </summary>
        public static explicit operator double(HSV hsv) => Math.Round(hsv.H / 360 * 255) + Math.Round(hsv.S * 255) * 256 + Math.Round(hsv.V * 255) * 256 * 256;
        
        public override string ToString() => JsonConvert.SerializeObject(this, CamelCasizer);
        public static HSV FromString(string s) => JsonConvert.DeserializeObject<HSV>(s, CamelCasizer);
        public static HSV FromDouble(double d) 
        {
            // The cast drops any fraction before each byte is read back and rescaled.
            var uint_val = (uint)d;
            return new HSV() 
            { 
                H = (uint_val & 0b11111111u) / 255.0 * 360,
                S = ((uint_val >> 8) & 0b11111111u) / 255.0,
                V = ((uint_val >> 16) & 0b11111111u) / 255.0
            };
        }


        /// <summary>
        /// Returns the CIE luminance Y reached through HSVtoxyY.
        /// </summary>
        public float GetY() => (float)ColorUtils.HSVtoxyY(this).YY;
        /// <summary>
        /// Keeps the current x and y chromaticity and replaces only Y, returning a new HSV and
        /// leaving this value unchanged.
        /// </summary>
        public HSV SetY(float newY)
        {
            var cur_xyY = ColorUtils.HSVtoxyY(V > 0 ? this : new HSV() { H = H, S = S, V = 1 });
            return ColorUtils.xyYtoHSV(cur_xyY.xx, cur_xyY.yy, newY);
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return TypeCode.Double;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        double IConvertible.ToDouble(IFormatProvider provider) => (double)this;

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new NotImplementedException();
        }

        string IConvertible.ToString(IFormatProvider provider) => ToString();

        /// <summary>
        /// Handles only double and string targets, which map to the packed number and the JSON
        /// text.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == typeof(double))
                return (double)this;
            if (conversionType == typeof(string))
                return ToString();
            throw new NotImplementedException();
        }
    }
    public static class ColorUtils
    {
		/// <summary>
		/// Runs xyY to XYZ, then XYZ to gamma-encoded RGB bytes, then RGB to HSV, so the result
		/// carries the clamping and byte truncation of XYZtoRGB.
		/// </summary>
		public static HSV xyYtoHSV(double x, double y, double Y)
        {
            var xyz = xyYtoXYZ(x, y, Y);
            return XYZtoRGB(xyz.X, xyz.Y, xyz.Z).RGBtoHSV();
        }


        /// <summary>
        /// A y of zero divides by zero, giving infinite or NaN components instead of an exception.
        /// </summary>
        public static XYZ xyYtoXYZ(double x, double y, double Y) => new XYZ()
        {
            X = x * Y / y,
            Y = Y,
            Z = (1 - x - y) * Y / y
        };
        

        /// <summary>
        /// When X, Y and Z sum to zero, as for black, x and y come out NaN.
        /// </summary>
        public static xyY XYZtoxyY(double X, double Y, double Z) => new xyY()
        {
            xx = X / (X + Y + Z),
            yy = Y / (X + Y + Z),
            YY = Y
        };

        /// <summary>
        /// Applies the linear XYZ-to-sRGB matrix, then the sRGB gamma curve with exponent 1/2.4
        /// above the 0.0031308 threshold, then clamps each channel to 0-1 before scaling. The byte
        /// cast truncates, so 0.999 becomes 254.
        /// </summary>
        public static RGB XYZtoRGB(double x, double y, double z)
        {
            var R = (x * 3.2406 + y * -1.5372 + z * -0.4986);
            var G = (x * -.9689 + y * 1.8758 + z * 0.0415);
            var B = (x * 0.0557 + y * -.2040 + z * 1.0570);

            R = R > 0.0031308 ? 1.055 * (Math.Pow(R, 0.4166666666666667)) - 0.055 : 12.92 * R;
            G = G > 0.0031308 ? 1.055 * (Math.Pow(G, 0.4166666666666667)) - 0.055 : 12.92 * G;
            B = B > 0.0031308 ? 1.055 * (Math.Pow(B, 0.4166666666666667)) - 0.055 : 12.92 * B;

            // Colours outside the sRGB gamut give negative or above-one values here; clamping
            // keeps the byte cast in range.
            R = R > 1 ? 1 : R < 0 ? 0 : R;
            G = G > 1 ? 1 : G < 0 ? 0 : G;
            B = B > 1 ? 1 : B < 0 ? 0 : B;

            return new RGB() { R = (byte)(R * 255), G = (byte)(G * 255), B = (byte)(B * 255) };
        }

        /// <summary>
        /// Expects channels already in the 0-1 range, unlike the RGB overload below, which divides
        /// bytes by 255 first. Both use the same inverse gamma curve and matrix.
        /// </summary>
        public static XYZ RGBtoXYZ(double R, double G, double B)
        {
            if (R > 0.04045)
                R = Math.Pow((R + 0.055) / 1.055, 2.4);
            else
                R /= 12.92;
            if (G > 0.04045)
                G = Math.Pow((G + 0.055) / 1.055, 2.4);
            else
                G /= 12.92;
            if (B > 0.04045)
                B = Math.Pow((B + 0.055) / 1.055, 2.4);
            else
                B /= 12.92;

            return new XYZ()
            {
                X = R * 0.4124 + G * 0.3576 + B * 0.1805,
                Y = R * 0.2126 + G * 0.7152 + B * 0.0722,
                Z = R * 0.0193 + G * 0.1192 + B * 0.9505
            };
        }





        public static HSV RGBtoHSV(this RGB rgb) => RGBtoHSV(rgb.R, rgb.G, rgb.B);
        /// <summary>
        /// Hue comes from System.Drawing.Color.GetHue in degrees, and is 0 for greys. Saturation is
        /// 1 - min/max, 0 for black, and value is max/255. For example, 255, 128, 0 gives H about
        /// 30.1, S 1 and V 1.
        /// </summary>
        public static HSV RGBtoHSV(byte R, byte G, byte B)
        {
            byte min = Math.Min(R, Math.Min(G, B));
            byte max = Math.Max(R, Math.Max(G, B));

            double fH = 0;
            double fS = 0;
            double fV = 0;

            System.Drawing.Color dev_color = System.Drawing.Color.FromArgb(255, R, G, B);

            fH = dev_color.GetHue();
            fS = max <= 0 ? 0 : (1 - 1.0 * min / max);
            fV = max / 255.0;

            return new HSV()
            {
                H = fH,
                S = fS,
                V = fV
            };
        }


        /// <summary>
        /// Black returns all zeros. Otherwise the colour is scaled so its largest channel is 255,
        /// and i works out to the smallest original channel. That amount becomes W and is taken
        /// from each channel; for example, 200, 100, 50 gives W 50 and R 150, G 50, B 0.
        /// </summary>
        public static RGBW RGBtoRGBW(this RGB rgb)
        {
            float ff;
            float gg;
            float hh;
            float i;

            float cmax = Math.Max(rgb.R, Math.Max(rgb.G, rgb.B));
            if (cmax == 0)
                return new RGBW();
            else
            {
                ff = 255f / cmax;
                var rr = rgb.R * ff;
                gg = rgb.G * ff;
                hh = rgb.B * ff;
                var top = Math.Max(rr, Math.Max(gg, hh));
                // gg is reused here to hold the smallest scaled channel.
                gg = Math.Min(rr, Math.Min(gg, hh));
                i = ((top + gg) / 2 - 127.5F) * 2 / ff;
            }

            var W = (byte)Math.Min(255f, Math.Max(0, i));
            var B = (byte)Math.Min(255f, Math.Max(0, rgb.B - i));
            var R = (byte)Math.Min(255f, Math.Max(0, rgb.R - i));
            var G = (byte)Math.Min(255f, Math.Max(0, rgb.G - i));

            return new RGBW()
            {
                R = R,
                G = G,
                B = B,
                W = W
            };
        }

        /// <summary>
        /// Adds W back onto each colour channel, capping at 255. For example, 150, 50, 0 with W 50
        /// returns 200, 100, 50, so RGBtoRGBW round-trips unless a sum passes 255. All channels
        /// zero returns black at once.
        /// </summary>
        public static RGB RGBWtoRGB(this RGBW rgbw)
        {
            float PWM_Rs;
            float PWM_Gs;
            float PWM_Bs;
            float PWM_max = Math.Max(rgbw.W, Math.Max(rgbw.R, Math.Max(rgbw.G, rgbw.B)));
            if (PWM_max == 0)
                return new RGB();
            float PWM_W = rgbw.W;
            PWM_Bs = (byte)Math.Min(255f, Math.Max(0, rgbw.B + PWM_W));
            PWM_Rs = (byte)Math.Min(255f, Math.Max(0, rgbw.R + PWM_W));
            PWM_Gs = (byte)Math.Min(255f, Math.Max(0, rgbw.G + PWM_W));

            return new RGB()
            {
                R = (byte)PWM_Rs,
                G = (byte)PWM_Gs,
                B = (byte)PWM_Bs
            };
        }


        public static RGBW HSVtoRGBW(this HSV hsv) => HSVtoRGB(hsv).RGBtoRGBW();


        public static HSV RGBWtoHSV(this RGBW rgbw) => RGBWtoRGB(rgbw).RGBtoHSV();
        public static HSV RGBWtoHSV(byte r, byte g, byte b, byte w) => RGBWtoHSV(new RGBW
        {
            R = r,
            G = g,
            B = b,
            W = w
        });

        /// <summary>
        /// Mask bit 3 selects the new R, bit 2 G, bit 1 B and bit 0 W; a clear bit keeps the
        /// previous channel. For example, mask 0b1001 takes the new R and W and keeps the previous
        /// G and B.
        /// </summary>
        public static HSV RGBWtoHSV(RGBW previous, byte mask, byte r, byte g, byte b, byte w)
        {

            var nextSetter = new RGBW()
            {
                R = (mask & 0b1000) > 0 ? r : previous.R,
                G = (mask & 0b100) > 0 ? g : previous.G,
                B = (mask & 0b10) > 0 ? b : previous.B,
                W = (mask & 0b1) > 0 ? w : previous.W
            };
            return RGBWtoHSV(nextSetter);
        }

        /// <summary>
        /// The hue picks one of six 60-degree sectors, and f is the position inside that sector. V,
        /// P, Q and T are channel levels scaled to 0-255 and rounded by Convert.ToInt32, and an H
        /// of 360 wraps to sector 0. For example, H 120, S 1, V 1 lands in sector 2 with P 0, V 255
        /// and T 0, giving pure green.
        /// </summary>
        public static RGB HSVtoRGB(this HSV hsv)
        {
            int Hi = Convert.ToInt32(Math.Floor(hsv.H / 60)) % 6;
            double f = hsv.H / 60 - Math.Floor(hsv.H / 60);

            // hsv is a struct passed by value, so scaling V here leaves the caller's value
            // unchanged.
            hsv.V = hsv.V * 255;
            int V = Convert.ToInt32(hsv.V);
            int P = Convert.ToInt32(hsv.V * (1 - hsv.S));
            int Q = Convert.ToInt32(hsv.V * (1 - f * hsv.S));
            int T = Convert.ToInt32(hsv.V * (1 - (1 - f) * hsv.S));

            // Color.FromArgb throws ArgumentException for a component outside 0-255, so S and V
            // must lie between 0 and 1.
            System.Drawing.Color res;

            if (Hi == 0)
            {
                res = System.Drawing.Color.FromArgb(255 , V, T, P);
            }
            else if (Hi == 1)
            {
                res = System.Drawing.Color.FromArgb(255, Q, V, P);
            }
            else if (Hi == 2)
            {
                res = System.Drawing.Color.FromArgb(255, P, V, T);
            }
            else if (Hi == 3)
            {
                res = System.Drawing.Color.FromArgb(255, P, Q, V);
            }
            else if (Hi == 4)
            {
                res = System.Drawing.Color.FromArgb(255, T, P, V);
            }
            else
            {
                res = System.Drawing.Color.FromArgb(255, V, P, Q);
            }

            return new RGB()
            {
                R = res.R,
                G = res.G,
                B = res.B
            };

        }

        public static XYZ RGBtoXYZ(this RGB rgb)
        {
            double R = rgb.R / 255.0;
            double G = rgb.G / 255.0;
            double B = rgb.B / 255.0;
            R = (R > 0.04045) ? Math.Pow((R + 0.055) / 1.055, 2.4) : R / 12.92;
            G = (G > 0.04045) ? Math.Pow((G + 0.055) / 1.055, 2.4) : G / 12.92;
            B = (B > 0.04045) ? Math.Pow((B + 0.055) / 1.055, 2.4) : B / 12.92;

            return new XYZ()
            {
                X = R * 0.4124 + G * 0.3576 + B * 0.1805,
                Y = R * 0.2126 + G * 0.7152 + B * 0.0722,
                Z = R * 0.0193 + G * 0.1192 + B * 0.9505
            };
        }

        public static xyY XYZtoxyY(this XYZ xyz) => new xyY()
        {
            yy = xyz.Y / (xyz.X + xyz.Y + xyz.Z),
            xx = xyz.X / (xyz.X + xyz.Y + xyz.Z),
            YY = xyz.Y
        };

        /// <summary>
        /// Convert from HSV to CIExyY tristimulus values
        /// </summary>
        public static xyY HSVtoxyY(this HSV hsv) => HSVtoRGB(hsv).RGBtoXYZ().XYZtoxyY();

    }
}
