/*
 * Holds the app-wide settings that the thermostat pages read directly. These cover numeric limits
 * for every temperature setting in Celsius and Fahrenheit, plus colours, sizes, font names, label
 * styles, regex patterns, asset names, date formats and server address templates.
 * Platform-dependent values such as font families, alpha levels and corner radii come from
 * Device.RuntimePlatform once, when the class is first touched. The label styles are built from
 * the font names, sizes and colours declared above them, so they depend on the order in which
 * static fields initialise. The methods and properties at the end turn the limit constants into
 * freshly built lists for picker wheels, mostly highest first. They pick Celsius or Fahrenheit
 * bounds from a TemperatureUnitMeasure or, for setpoints, from a thermostat's own limits.
 */
using System;
using System.Collections.Generic;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using Xamarin.Forms;

namespace JalnoVel.Pages
{
    /// <summary>
    /// Every member is static and initialises in the order it appears. Any field that reads another
    /// (the styles read font sizes and DarkTealColor) must stay below it. A field read before its
    /// own initialiser has run yields its type's default value without any error.
    /// </summary>
    public static class UIConstants
    {
        //Temperature Limits for range
        public static readonly int MinTemperatureCelsius = 10;
        /// <summary>
        /// Celsius setpoint bounds are inclusive. TemperatureMultipleCommandIntValues and the
        /// thermostat-less branch of TemperatureIntValues turn 10 to 35 into the 26 strings "35"
        /// down to "10".
        /// </summary>
        public static readonly int MaxTemperatureCelsius = 35;
        /// <summary>
        /// The Fahrenheit bounds are the Celsius ones converted with F = C × 9/5 + 32: 10 °C gives
        /// 50 and 35 °C gives 95. Changing one unit's bound without the other makes the two pickers
        /// offer different ranges.
        /// </summary>
        public static readonly int MinTemperatureFahrenheit = 50;
        public static readonly int MaxTemperatureFahrenheit = 95;

        //Heat Off Temperature Limits for range
        public static readonly int MinHeatOffTemperatureCelsius = 5;
        /// <summary>
        /// The heat-off range 5 to 10 °C ends where the normal setpoint range starts, and its
        /// Fahrenheit twin follows the same conversion (5 × 1.8 + 32 = 41).
        /// </summary>
        public static readonly int MaxHeatOffTemperatureCelsius = 10;
        public static readonly int MinHeatOffTemperatureFahrenheit = 41;
        public static readonly int MaxHeatOffTemperatureFahrenheit = 50;

        //Cool Off Temperature Limits for range
        public static readonly int MinCoolOffTemperatureCelsius = 35;
        /// <summary>
        /// The cool-off range begins at the normal maximum of 35 °C, and its top of 40 °C converts
        /// to 104 °F.
        /// </summary>
        public static readonly int MaxCoolOffTemperatureCelsius = 40;
        public static readonly int MinCoolOffTemperatureFahrenheit = 95;
        public static readonly int MaxCoolOffTemperatureFahrenheit = 104;

        //Temperature setpoint delta Limits
        public static readonly decimal MinHotelSetpointMaxDeltaCelsius = 0.5m;
        /// <summary>
        /// These are differences, not absolute temperatures, so the Fahrenheit values scale by 1.8
        /// with no 32 offset: 0.5 °C × 1.8 = 0.9 °F and 5 °C × 1.8 = 9 °F. They are held as decimal
        /// so fractional steps stay exact.
        /// </summary>
        public static readonly decimal MaxHotelSetpointMaxDeltaCelsius = 5m;
        public static readonly decimal MinHotelSetpointMaxDeltaFahrenheit = 0.9m;
        public static readonly decimal MaxHotelSetpointMaxDeltaFahrenheit = 9m;

        //Temperature Address Temperature Adjustment Values for range
        public static readonly int MinTemperatureAdjustValueCelsius = -5;
        /// <summary>
        /// Adjustment offsets are also differences: ±5 °C becomes ±9 °F by the 1.8 factor alone.
        /// TemperatureAdjustIntValues lists every integer between them, zero included.
        /// </summary>
        public static readonly int MaxTemperatureAdjustValueCelsius = 5;
        public static readonly int MinTemperatureAdjustValueFahrenheit = -9;
        public static readonly int MaxTemperatureAdjustValueFahrenheit = 9;

        //Floor Temperature Alarm Address Temperature Adjustment Values for range
        public static readonly int MinFloorTemperatureAlarmValueCelsius = 15;
        /// <summary>
        /// Floor alarm thresholds are absolute temperatures, so the Fahrenheit pair uses the full
        /// conversion: 15 °C is 59 °F and 100 °C is 212 °F.
        /// </summary>
        public static readonly int MaxFloorTemperatureAlarmValueCelsius = 100;
        public static readonly int MinFloorTemperatureAlarmValueFahrenheit = 59;
        public static readonly int MaxFloorTemperatureAlarmValueFahrenheit = 212;

        //Hysteresis Values for range
        public static readonly decimal MinOnOffHysteresisCelsius = 0.1m;
        /// <summary>
        /// Hysteresis is a difference, so the Fahrenheit maximum of 3.6 is the Celsius 2 times 1.8.
        /// </summary>
        public static readonly decimal MaxOnOffHysteresisCelsius = 2m;
        public static readonly decimal MinOnOffHysteresisFahrenheit = 0.2m;
        public static readonly decimal MaxOnOffHysteresisFahrenheit = 3.6m;

        //Bandwidth Values for range
        public static readonly decimal MinBandwidthCelsius = 1m;
        /// <summary>
        /// Bandwidth is a difference as well: 1 and 10 °C times 1.8 give the Fahrenheit 1.8 and 18.
        /// </summary>
        public static readonly decimal MaxBandwidthCelsius = 10m;
        public static readonly decimal MinBandwidthFahrenheit = 1.8m;
        public static readonly decimal MaxBandwidthFahrenheit = 18m;

        //Colors
        public static Color DarkTealColor = Color.FromHex("00394E");
        /// <summary>
        /// MultiplyAlpha scales the existing alpha, so an opaque base multiplied by 0.5 ends at
        /// half opacity. Applying it to an already translucent colour would compound the two
        /// factors.
        /// </summary>
        public static Color DarkTealAlphaColor = Color.FromHex("00394E").MultiplyAlpha(0.5);
        public static Color NavigationBarColor = Color.FromHex("4E6F80");
        /// <summary>
        /// White starts fully opaque, so these two colours end at 25 % and 30 % opacity.
        /// </summary>
        public static Color ModalListViewItemBackgroundColor = Color.White.MultiplyAlpha(0.25);
        public static Color ModalBoxBackgroundColor = Color.White.MultiplyAlpha(0.3);
        public static Color FailureTextColor = Color.FromHex("C00000");

        //Mode Helper Cell colors
        public static Color HeatColor = Color.FromHex("FF5212");
        public static Color CoolColor = Color.FromHex("12E4FF");
        public static Color IgnitionColor = Color.FromHex("18D88E");

        //Chart Colors
        public static Color ChartLabelColor = Color.White.MultiplyAlpha(Device.RuntimePlatform == Device.Android ? 0.7 : 0.5);
        public static Color ChartHorizontalStrokeColor = Color.White.MultiplyAlpha(0.6);
        /// <summary>
        /// Vertical grid lines follow the same platform split, 0.3 on Android and 0.1 elsewhere, so
        /// on both platforms they stay fainter than the horizontal strokes at 0.6.
        /// </summary>
        public static Color ChartVerticalStrokeColor = Color.White.MultiplyAlpha(Device.RuntimePlatform == Device.Android ? 0.3 : 0.1);

        //Sizes
        public static int DefaultItemListCellHeight = 64;
        public static int DefaultSegmenteControlHeight = 56;
        public static int DefaultEntryHeight = 50;
        public static int DefaultImageSize = 20;
        public static int DefaultSwitchHeight = 40;
        public static int DefaultSwitchWidth = 120;
        public static int ChartDataButtonWidth = 120;
        public static int ChartDataButtonHeight = 30;
        public static int DayThermoregulationHeight = 46;
        /// <summary>
        /// Android gets the larger radius, 12 against 8, chosen once at type initialisation.
        /// DefaultCornerRadius below uses the same pattern with 10 against 6.
        /// </summary>
        public static int DayThermoregulationCornerRadius = Device.RuntimePlatform == Device.Android ? 12 : 8;
        /// <summary>
        /// From here on the sizes are readonly and cannot be changed after initialisation.
        /// </summary>
        public static readonly int StatusBarHeight = 28;
        public static readonly int ActionBarHeight = 55;
        public static readonly int DefaultCornerRadius = Device.RuntimePlatform == Device.Android ? 10 : 6;
        public static readonly int HorizontalItemSelectorHeight = 40;

        //GoogleApis
        public static readonly string GoogleApiKey = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// Embedded resources are addressed by a dotted name made from the default namespace and
        /// folder path. Moving or renaming the JSON file changes the name this must hold.
        /// </summary>
        public static readonly string MapStyleJsonResource = "JalnoVel.Resources.map_style.json";
        /// <summary>
        /// Lower and upper geofence radius, kept as a pair; any slider or check built from them
        /// needs the minimum to stay below the maximum.
        /// </summary>
        public static readonly int GeofencingMinRadius = 100;
        public static readonly int GeofencingMaxRadius = 3000;

        //Geofencing
        public static readonly string StartGeofencingService = "StartGeofencingService";
        public static readonly string StopGeofencingService = "StopGeofencingService";
        public static readonly string GeofencingNotificationUserCategory = "GEOFENCING";
        public static readonly string GeofencingPingNotificationUserCategory = "GEOFENCING_PING";
        // The fonts declared in Android are preceeded by the font name (I suggest a resource file) followed by
        // the actual defined filename. For example: OpenSans-Regular.ttf is "Fonts/OpenSans-Regular.ttf#OpenSans-Regular"
        // if you are going to use static object (not resources) you'll have to drop the .ttf extension at the end.

        //FontSizes
        public static readonly int AndroidFontScale = 1;
        public static readonly string AndroidBold = "Fonts/OpenSans-Bold.ttf#OpenSans-Bold";
        public static readonly string AndroidSemiBold = "Fonts/OpenSans-SemiBold.ttf#OpenSans-SemiBold";
        public static readonly string AndroidLightItalic = "Fonts/OpenSans-LightItalic.ttf#OpenSans-LightItalic";
        public static readonly string AndroidRegular = "Fonts/OpenSans-Regular.ttf#OpenSans-Regular";
        /// <summary>
        /// The two Typeface entries stop at the file path, with no "#family" suffix, unlike the
        /// others in this group.
        /// </summary>
        public static readonly string AndroidRegularTypeFace = "Fonts/OpenSans-Regular.ttf";
        public static readonly string AndroidSemiBoldTypeface = "Fonts/OpenSans-SemiBold.ttf";
        public static readonly string AndroidLight = "Fonts/OpenSans-Light.ttf#OpenSans-Light";
        public static readonly string AndroidItalic = "Fonts/OpenSans-Italic.ttf#OpenSans-Italic";

        // iOS names for fonts are simply the names you declared on the Info.plist (mind the .ttf extension)
        public static readonly string IOSBold = "OpenSans-Bold";
        public static readonly string IOSSemiBold = "OpenSans-SemiBold";
        public static readonly string IOSLightItalic = "OpenSans-LightItalic";
        public static readonly string IOSRegular = "OpenSans-Regular";
        public static readonly string IOSLight = "OpenSans-Light";
        public static readonly string IOSItalic = "OpenSans-Italic";

        //Font Sizes
        public static readonly int FontSize8 = 8;
        public static readonly int FontSize10 = 10;
        public static readonly int FontSize12 = 12;
        public static readonly int FontSize14 = 14;
        public static readonly int FontSize15 = 15;
        public static readonly int FontSize16 = 16;
        public static readonly int FontSize18 = 18;
        public static readonly int FontSize20 = 20;
        public static readonly int FontSize22 = 22;
        public static readonly int FontSize25 = 25;
        public static readonly int FontSize26 = 26;
        public static readonly int FontSize32 = 32;
        public static readonly int FontSize70 = 70;

        /// <summary>
        /// Platform resolution happens once. On iOS the Info.plist family name is used; on every
        /// other platform it is the Android "file#family" path.
        /// </summary>
        public static readonly string FontBold = Device.RuntimePlatform.Equals("iOS") ? IOSBold : AndroidBold;

        public static readonly string FontSemiBold = Device.RuntimePlatform.Equals("iOS") ? IOSSemiBold : "Fonts/OpenSans-SemiBold.ttf";
        public static readonly string FontLightItalic = Device.RuntimePlatform.Equals("iOS") ? IOSLightItalic : AndroidLightItalic;
        public static readonly string FontRegular = Device.RuntimePlatform.Equals("iOS") ? IOSRegular : AndroidRegular;
        public static readonly string FontLight = Device.RuntimePlatform.Equals("iOS") ? IOSLight : AndroidLight;
        public static readonly string FontItalic = Device.RuntimePlatform.Equals("iOS") ? IOSItalic : AndroidItalic;

        //Font Styles
        public static readonly Style Bold20TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    // Each style repeats this ternary rather than reading FontBold and its
                    // siblings, so a change to the font mapping must be made in both places. The
                    // literal "iOS" is the same string as Device.iOS.
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSBold : AndroidBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize20
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        /// <summary>
        /// Each style targets Label and sets exactly family, size and colour. One Style instance is
        /// shared by every label it is applied to, so adding a setter here affects all of them.
        /// </summary>
        public static readonly Style Regular70TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize70
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular32TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize32
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular25TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize25
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular22TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize22
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular18TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize18
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular16TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize16
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular14TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize14
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular15TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize15
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        /// <summary>
        /// The bold styles reuse the sizes of the regular ones and differ only in font family.
        /// </summary>
        public static readonly Style Bold14TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSBold : AndroidBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize14
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Bold16TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSBold : AndroidBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize16
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        /// <summary>
        /// The DarkTeal variants copied DarkTealColor's value at initialisation, so later
        /// assignments to that field do not reach them.
        /// </summary>
        public static readonly Style SemiBold18DarkTealTextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSSemiBold : AndroidSemiBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize18
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = DarkTealColor
                }
            }
        };

        public static readonly Style SemiBold16TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSSemiBold : AndroidSemiBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize16
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style SemiBold16DarkTealTextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSSemiBold : AndroidSemiBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize16
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = DarkTealColor
                }
            }
        };

        public static readonly Style SemiBold25DarkTealTextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSSemiBold : AndroidSemiBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize25
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = DarkTealColor
                }
            }
        };

        public static readonly Style SemiBold14TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSSemiBold : AndroidSemiBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize14
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style SemiBold12TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSSemiBold : AndroidSemiBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular14DarkTealTextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize14
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = DarkTealColor
                }
            }
        };

        public static readonly Style HtmlRegular10TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style HtmlBold10TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSBold : AndroidBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style HtmlRegular14DarkTealTextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize15
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = DarkTealColor
                }
            }
        };

        /// <summary>
        /// Light and LightItalic styles use their own families. On Android each one resolves to a
        /// separate TTF file that must exist under the Fonts path given above.
        /// </summary>
        public static readonly Style Light10TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSLight : AndroidLight
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize10
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Light12TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSLight : AndroidLight
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Light14TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSLight : AndroidLight
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize14
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style LightItalic10TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSLightItalic : AndroidLightItalic
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize10
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular10TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize10
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Bold10TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSBold : AndroidBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize10
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Bold12TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSBold : AndroidBold
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Regular12TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSRegular : AndroidRegular
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        /// <summary>
        /// The italic styles follow the same three-setter pattern, and Italic12 and Italic14 differ
        /// only in size.
        /// </summary>
        public static readonly Style Italic12TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSItalic : AndroidItalic
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize12
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        public static readonly Style Italic14TextStyle = new Style(typeof(Label))
        {
            Setters = {
                new Setter {
                    Property = Label.FontFamilyProperty,
                    Value = Device.RuntimePlatform == "iOS" ? IOSItalic : AndroidItalic
                },
                new Setter {
                    Property = Label.FontSizeProperty,
                    Value = FontSize14
                },
                new Setter {
                    Property = Label.TextColorProperty,
                    Value = Color.White
                }
            }
        };

        //Placeholders
        public static readonly string NoValuePlaceholder = "--";

        //Paddings
        public static readonly int Padding2 = 2;
        /// <summary>
        /// Paddings are named by value like the font sizes. They are plain ints, and these are
        /// readonly, unlike the sizes declared earlier.
        /// </summary>
        public static readonly int Padding4 = 4;
        public static readonly int Padding5 = 5;
        public static readonly int Padding6 = 6;
        public static readonly int Padding8 = 8;
        public static readonly int Padding10 = 10;
        public static readonly int Padding12 = 12;
        public static readonly int Padding16 = 16;
        public static readonly int Padding18 = 18;
        public static readonly int Padding20 = 20;
        public static readonly int Padding24 = 24;
        public static readonly int Padding32 = 32;

        //Spacing
        public static readonly int ThermostatDispaySpacing = 12;

        //Animations
        public static readonly uint ShortAnimationTime = 125;
        public static readonly uint AnimationTime = 250;
        public static readonly uint LongAnimationTime = 500;

        //Regexp validators
        public static readonly string IpAddressRegEx = "^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$";
        /// <summary>
        /// The input must be digits only, at least one, so spaces, dashes or a leading plus sign
        /// make it fail.
        /// </summary>
        public static readonly string PhoneNumberRegEx = @"^\d+$";
        /// <summary>
        /// Domain labels must start and end with a letter or digit and hold at most 63 characters
        /// (1 + 61 + 1). The trailing dotted group may repeat zero times, so a domain with no dot
        /// still matches.
        /// </summary>
        public static readonly string EmailRegEx = @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$";

        //Mode Images
        public static readonly string HeatModeIcon = "heat_mode";
        public static readonly string HeatModeBigIcon = "heat_mode_big";
        public static readonly string CoolModeIcon = "cool_mode";
        public static readonly string CoolModeBigIcon = "cool_mode_big";

        //Animations
        public static readonly string LoaderIndefiniteAnimation = "Animations/loader_indefinite.json";
        public static readonly string LoaderDefiniteAnimation = "Animations/loader_progress.json";
        public static readonly string HumidifyingAnimation = "Animations/arrow_up.json";
        public static readonly string DehumidifyingAnimation = "Animations/arrow_down.json";
        public static readonly string HeatingAnimation = "Animations/arrow_heating.json";
        public static readonly string CoolingAnimation = "Animations/arrow_cooling.json";

        /// <summary>
        /// A single dash, distinct from NoValuePlaceholder's two; each field shows its own text, so
        /// swapping one for the other changes what the user sees.
        /// </summary>
        public static string PlaceholderEmptyString = "-";
        /// <summary>
        /// In .NET custom formats "/" is the current culture's date separator. This pattern prints
        /// dots or dashes on some cultures unless it is formatted with the invariant culture.
        /// </summary>
        public static string DefaultDateFormatString = "dd/MM/yyyy";
        /// <summary>
        /// Day and month only, both zero-padded; the WithYear variant adds a dash and a four-digit
        /// year.
        /// </summary>
        public static string SeasonStartDateFormatString = "dd-MM";
        public static string SeasonStartDateWithYearFormatString = "dd-MM-yyyy";
        /// <summary>
        /// T and Z are not custom format specifiers, so both are copied literally. The Z suffix
        /// claims UTC, so only a UTC DateTime should be formatted with it, and ":" is the culture's
        /// time separator.
        /// </summary>
        public static string ISO8601DateFormatString = "yyyy-MM-ddTHH:mm:ssZ";

        /// <summary>
        /// The daily format spells out day and month names in the current culture. Single "d" gives
        /// the day without zero padding, so the first of a month shows as 1.
        /// </summary>
        public static string ChartDailyDateFormat = "dddd d MMMM yyyy";
        public static string ChartMonthlyDateFormat = "MMMM yyyy";
        public static string ChartYearlyDateFormat = "yyyy";

        public static string ConfigurationFileName = "customparams.json";

        /// <summary>
        /// Each template has one {0} slot for string.Format. The three share the same host pattern
        /// and differ only in scheme and path, so a change to the host must be made in all three.
        /// </summary>
        public static string DefaultBackendApiUrlFormat = "https://api-{0}.vendor-cloud.example/api/v1";
        public static string DefaultWebsocketApiUrlFormat = "wss://api-{0}.vendor-cloud.example/api/v1";
        /// <summary>
        /// The login template already carries a query string, so any extra parameter must be
        /// appended with "&amp;" rather than "?".
        /// </summary>
        public static string DefaultOAuthApiUrlFormat = "https://api-{0}.vendor-cloud.example/api/v1/identity/login?type=thermoice-app";

        /// <summary>
        /// A mutable static, so a change made at run time is seen by every page that reads it
        /// afterwards.
        /// </summary>
        public static int MaxNumberOfProfilesPerDay = 8;

        public static string WebViewAgent = "Mozilla/5.0 Google";
        public static string LogTag = "ThermoICE2App";

        /// <summary>
        /// These two go together: a retry count, and the pause in milliseconds that accompanies
        /// each retry.
        /// </summary>
        public static int MaxRetry = 3;
        public static int RetryAfterMillis = 1000;

        /// <summary>
        /// Matching is on the string values. ThermostatPageOnBack holds
        /// "ThermostatPageOnDisappearing", so anything comparing against it must use that text, not
        /// the field name.
        /// </summary>
        public static readonly string AppWentInBackground = "AppWentInBackground";
        public static readonly string AppReturnsInForeground = "AppReturnsInForeground";
        public static readonly string ThermostatPageOnBack = "ThermostatPageOnDisappearing";
        public static readonly string InstallationsPageOnBack = "InstallationsPageOnBack";

        /// <summary>
        /// With no thermostat the unit alone picks the fixed bounds: 10–35 for Celsius and 50–95
        /// otherwise. Any unit other than Celsius is treated as Fahrenheit.
        /// </summary>
        public static List<string> TemperatureIntValues(TemperatureUnitMeasure temperatureUnitMeasure, Thermostat thermostat = null)
        {
            if (thermostat == null)
            {
                return TemperatureIntValuesBetweenLimits(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) 
                   ? MinTemperatureCelsius
                   : MinTemperatureFahrenheit,
               temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) 
                   ? MaxTemperatureCelsius
                   : MaxTemperatureFahrenheit);
            }
            
            // With a thermostat, its own setpoint limits are used. decimal.Truncate drops the
            // fraction before the int conversion, so a minimum of 10.5 and a maximum of 30.5 yield
            // "30" down to "10".
            return TemperatureIntValuesBetweenLimits(Convert.ToInt32(decimal.Truncate(thermostat.HvacMinSetpoint(temperatureUnitMeasure))),
                Convert.ToInt32(decimal.Truncate(thermostat.HvacMaxSetpoint(temperatureUnitMeasure))));
        }

        /// <summary>
        /// Builds inclusive, descending strings from maxLimit to minLimit; for 18 and 21 it returns
        /// "21", "20", "19", "18". Equal limits give one entry, and when minLimit exceeds maxLimit
        /// the loop never runs and the list is empty.
        /// </summary>
        public static List<string> TemperatureIntValuesBetweenLimits(int minLimit, int maxLimit)
        {
            var temperatureIntValues = new List<string>();
            for (var i = maxLimit; i >= minLimit; i--)
            {
                temperatureIntValues.Add(i.ToString());
            }

            return temperatureIntValues;
        }

        /// <summary>
        /// Always uses the fixed bounds, never a thermostat's: 26 Celsius entries "35" to "10", or
        /// 46 Fahrenheit entries "95" to "50".
        /// </summary>
        public static List<string> TemperatureMultipleCommandIntValues(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            var temperatureMultipleCommandIntValues = new List<string>();
            for (var i = temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MaxTemperatureCelsius : MaxTemperatureFahrenheit; i >= (temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MinTemperatureCelsius : MinTemperatureFahrenheit); i--)
            {
                temperatureMultipleCommandIntValues.Add(i.ToString());
            }

            return temperatureMultipleCommandIntValues;
        }

        /// <summary>
        /// A property that rebuilds its list on every read, so callers may change the returned list
        /// freely, though repeated reads allocate. It holds the ten digits "9" down to "0".
        /// </summary>
        public static List<string> TemperatureDecimalValues
        {
            get
            {
                var temperatureDecimalValues = new List<string>();
                for (var i = 9; i >= 0; i--)
                {
                    temperatureDecimalValues.Add(i.ToString());
                }
                return temperatureDecimalValues;
            }
        }

        /// <summary>
        /// 24 two-digit strings from "23" down to "00". PadLeft turns 7 into "07" so every entry
        /// has the same width, and two-digit values pass through unchanged.
        /// </summary>
        public static List<string> HourValues
        {
            get
            {
                var hourValues = new List<string>();
                for (var i = 23; i >= 0; i--)
                {
                    var hour = i.ToString().PadLeft(2, '0');
                    hourValues.Add(hour);
                }
                return hourValues;
            }
        }

        /// <summary>
        /// The same scheme for minutes: 60 entries from "59" down to "00", rebuilt on each read.
        /// </summary>
        public static List<string> MinuteValues
        {
            get
            {
                var minuteValues = new List<string>();
                for (var i = 59; i >= 0; i--)
                {
                    var minute = i.ToString().PadLeft(2, '0');
                    minuteValues.Add(minute);
                }
                return minuteValues;
            }
        }

        /// <summary>
        /// Unlike the other lists, this one runs upward: 10, 20, … 100, ten integers, returned as a
        /// new list on each read.
        /// </summary>
        public static IEnumerable<int> AuxTemperatureSensorWeightValues
        {
            get
            {
                var weightValues = new List<int>();
                for (var i = 10; i <= 100; i += 10)
                {
                    var weight = i;
                    weightValues.Add(weight);
                }
                return weightValues;
            }
        }

        /// <summary>
        /// Returns integers, not strings, from the unit's alarm maximum down to its minimum: 86
        /// values from 100 to 15 for Celsius, 154 values from 212 to 59 for Fahrenheit.
        /// </summary>
        public static IEnumerable<int> FloorTemperatureAlarmValues(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            var temperatureAdjustValues = new List<int>();
            for (var i = temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MaxFloorTemperatureAlarmValueCelsius : MaxFloorTemperatureAlarmValueFahrenheit; i >= (temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MinFloorTemperatureAlarmValueCelsius : MinFloorTemperatureAlarmValueFahrenheit); i--)
            {
                temperatureAdjustValues.Add(i);
            }

            return temperatureAdjustValues;
        }

        /// <summary>
        /// The counter is a decimal that starts at the unit's maximum and steps by 1 down to 0
        /// inclusive. Celsius gives "5" to "0" (six entries) and Fahrenheit gives "9" to "0" (ten).
        /// </summary>
        public static List<string> TemperatureHotelSetpointDeltaIntValues(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            var temperatureHotelSetpointDeltaIntValues = new List<string>();
            for (var i = temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MaxHotelSetpointMaxDeltaCelsius : MaxHotelSetpointMaxDeltaFahrenheit; i >= 0; i--)
            {
                temperatureHotelSetpointDeltaIntValues.Add(i.ToString());
            }

            return temperatureHotelSetpointDeltaIntValues;
        }


        /// <summary>
        /// Offsets are listed high to low across zero: Celsius gives 11 strings from "5" to "-5",
        /// Fahrenheit 19 strings from "9" to "-9".
        /// </summary>
        public static List<string> TemperatureAdjustIntValues(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            var temperatureAdjustValues = new List<string>();
            for (var i = temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MaxTemperatureAdjustValueCelsius : MaxTemperatureAdjustValueFahrenheit; i >= (temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MinTemperatureAdjustValueCelsius : MinTemperatureAdjustValueFahrenheit); i--)
            {
                temperatureAdjustValues.Add(i.ToString());
            }

            return temperatureAdjustValues;
        }

        /// <summary>
        /// A decimal counter steps from the whole part of the unit's maximum down to 0 by whole
        /// units; with the Celsius maximum of 2 the list is "2", "1", "0", with 3.6 °F "3" to "0".
        /// </summary>
        public static List<string> TemperatureHysteresisIntValues(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            var temperatureHysteresisValues = new List<string>();
            for (var i = decimal.Truncate(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MaxOnOffHysteresisCelsius : MaxOnOffHysteresisFahrenheit); i >= 0; i--)
            {
                temperatureHysteresisValues.Add(i.ToString());
            }

            return temperatureHysteresisValues;
        }

        /// <summary>
        /// Stops at 1 instead of 0, so zero bandwidth is never offered: Celsius yields "10" to "1"
        /// and Fahrenheit "18" to "1".
        /// </summary>
        public static List<string> TemperatureBandwidthIntValues(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            var temperatureBandwidthValues = new List<string>();
            for (var i = temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? MaxBandwidthCelsius : MaxBandwidthFahrenheit; i >= 1; i--)
            {
                temperatureBandwidthValues.Add(i.ToString());
            }

            return temperatureBandwidthValues;
        }

        /// <summary>
        /// Twelve values from 60 down to 5 in steps of 5; 0 is never added because the loop ends
        /// once i drops below 5.
        /// </summary>
        public static IEnumerable<int> CycleTimeValues
        {
            get
            {
                var cycleTimeValues = new List<int>();
                for (var i = 60; i >= 5; i -= 5)
                {
                    cycleTimeValues.Add(i);
                }
                return cycleTimeValues;
            }
        }

        /// <summary>
        /// All 251 integers from 250 down to 0 inclusive, as a new list on each read.
        /// </summary>
        public static IEnumerable<int> IntegrationValues
        {
            get
            {
                var integrationValues = new List<int>();
                for (var i = 250; i >= 0; i--)
                {
                    integrationValues.Add(i);
                }
                return integrationValues;
            }
        }

        /// <summary>
        /// 13 thresholds from 80 down to 20 in steps of 5.
        /// </summary>
        public static IEnumerable<int> HumidityThresholdValues
        {
            get
            {
                var humidityThresholdValues = new List<int>();
                for (var i = 80; i >= 20; i = i - 5)
                {
                    humidityThresholdValues.Add(i);
                }
                return humidityThresholdValues;
            }
        }

        /// <summary>
        /// Four values: 20, 15, 10 and 5.
        /// </summary>
        public static IEnumerable<int> HumidityThresholdHysteresisValues
        {
            get
            {
                var humidityThresholdHysteresisValues = new List<int>();
                for (var i = 20; i >= 5; i = i - 5)
                {
                    humidityThresholdHysteresisValues.Add(i);
                }
                return humidityThresholdHysteresisValues;
            }
        }


        /// <summary>
        /// 21 signed values from 10 down to -10, zero included. The property type is
        /// List&lt;int&gt;, so callers get a mutable list of their own.
        /// </summary>
        public static List<int> HumidityAdjustValues
        {
            get
            {
                var integrationValues = new List<int>();
                for (var i = 10; i >= -10; i--)
                {
                    integrationValues.Add(i);
                }
                return integrationValues;
            }
        }

        /// <summary>
        /// Eight levels from 100 down to 30 in steps of 10; the loop stops after 30 because 20
        /// fails the i &gt;= 30 test.
        /// </summary>
        public static List<int> BacklightValues
        {
            get
            {
                var values = new List<int>();
                for (var i = 100; i >= 30; i = i - 10)
                {
                    values.Add(i);
                }
                return values;
            }
        }
    }
}
