/*
 * Gives the analytics chart's trackball its content: a TrackBallView showing the date of the
 * touched points and the temperature, humidity and ignitions values there. The date is written for
 * the chart's aggregation: the time of day for a day, day and time for a week, day and month for a
 * month, month and year for a year. The points come in series order (temperature, humidity,
 * ignitions), each wrapping a TelemetryValue.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Com.Telerik.Android.Primitives.Widget.Tooltip.Contracts;
using JalnoVel.Droid.View;
using JalnoVel.Models;
using JalnoVel.Models.Enum;

namespace JalnoVel.Droid.Libraries.Renderers
{
    public class ExtendedRadCartedianChartTooltipAdapter : Java.Lang.Object, ITooltipContentAdapter
    {
        private readonly Context _context;
        private TelemetryAggregationType _aggregationType;

        public ExtendedRadCartedianChartTooltipAdapter(Context context, TelemetryAggregationType aggregationType)
        {
            _context = context;
            _aggregationType = aggregationType;
        }

        public void SetAggregationType(TelemetryAggregationType aggregationType)
        {
            _aggregationType = aggregationType;
        }

        public Android.Views.View GetContent(Java.Lang.Object targetData)
        {
            List<TelemetryValue> values = ((Java.Lang.IIterable)targetData).ToEnumerable().Cast<JavaObject>().Select(point => point.Instance as TelemetryValue).ToList();
            var view = new TrackBallView(_context);
            var first = values.FirstOrDefault(v => v != null);
            if (first != null)
            {
                view.FindViewById<TextView>(Resource.Id.date_text).Text = first.Timestamp.ToString(DateFormat());
            }
            view.FindViewById<TextView>(Resource.Id.temperature_text).Text = Format(values, 0, "{0:0.0}°");
            view.FindViewById<TextView>(Resource.Id.humidity_text).Text = Format(values, 1, "{0:0}%");
            view.FindViewById<TextView>(Resource.Id.ignitions_text).Text = Format(values, 2, "{0:0}%");
            return view;
        }

        private string DateFormat()
        {
            switch (_aggregationType)
            {
                case TelemetryAggregationType.Weekly:
                    return "ddd HH:mm";
                case TelemetryAggregationType.Month:
                    return "dd MMM";
                case TelemetryAggregationType.Year:
                    return "MMM yyyy";
                default:
                    return "HH:mm";
            }
        }

        private static string Format(List<TelemetryValue> values, int index, string format)
        {
            return index < values.Count && values[index]?.Value != null ? string.Format(format, values[index].Value) : string.Empty;
        }
    }
}
