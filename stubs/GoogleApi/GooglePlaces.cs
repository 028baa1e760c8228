// Stands in for GoogleApi (Google Places, pre-4.x API): the request/response types the app uses, answered without network
// from the small place list in places.txt (id|description|latitude|longitude). AutoComplete returns the places whose
// description holds every word of the input, nearest to the request's location first; Details looks a place up by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Places.AutoComplete.Request;
using GoogleApi.Entities.Places.AutoComplete.Response;
using GoogleApi.Entities.Places.Common;
using GoogleApi.Entities.Places.Details.Request;
using GoogleApi.Entities.Places.Details.Response;

namespace GoogleApi.Entities.Common
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Geometry
    {
        public Location Location { get; set; }
    }
}

namespace GoogleApi.Entities.Common.Enums
{
    public enum Language { Italian }
}

namespace GoogleApi.Entities.Places.Common
{
    public class Prediction
    {
        public string PlaceId { get; set; }
        public string Description { get; set; }
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Request.Enums
{
    public enum RestrictPlaceType { Address }
}

namespace GoogleApi.Entities.Places.AutoComplete.Request
{
    public class PlacesAutoCompleteRequest
    {
        public string Key { get; set; }
        public string Input { get; set; }
        public GoogleApi.Entities.Common.Enums.Language Language { get; set; }
        public Location Location { get; set; }
        public double? Radius { get; set; }
        public IEnumerable<Enums.RestrictPlaceType> Types { get; set; }
    }
}

namespace GoogleApi.Entities.Places.AutoComplete.Response
{
    public class PlacesAutoCompleteResponse
    {
        public IEnumerable<Prediction> Predictions { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Details.Request
{
    public class PlacesDetailsRequest
    {
        public string Key { get; set; }
        public GoogleApi.Entities.Common.Enums.Language Language { get; set; }
        public string PlaceId { get; set; }
    }
}

namespace GoogleApi.Entities.Places.Details.Response
{
    public class DetailsResult
    {
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public Geometry Geometry { get; set; }
    }

    public class PlacesDetailsResponse
    {
        public DetailsResult Result { get; set; }
    }
}

namespace GoogleApi
{
    public static class GooglePlaces
    {
        static readonly Lazy<List<(string Id, string Description, double Latitude, double Longitude)>> Places =
            new Lazy<List<(string, string, double, double)>>(() =>
            {
                using (var reader = new StreamReader(typeof(GooglePlaces).Assembly.GetManifestResourceStream("GoogleApi.places.txt")))
                    return reader.ReadToEnd().Split('\n').Select(line => line.Trim().Split('|')).Where(f => f.Length == 4)
                        .Select(f => (f[0], f[1], double.Parse(f[2], CultureInfo.InvariantCulture), double.Parse(f[3], CultureInfo.InvariantCulture))).ToList();
            });

        public static class AutoComplete
        {
            /// <summary>
            /// Key, Language, Radius and Types are ignored, so any key is accepted and results are
            /// not limited to addresses; the request's location only orders matches by squared
            /// distance in degrees, where the real library sends the query to the Places service.
            /// </summary>
            public static Task<PlacesAutoCompleteResponse> QueryAsync(PlacesAutoCompleteRequest request)
            {
                var words = (request.Input ?? "").ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                var from = request.Location;
                var predictions = Places.Value
                    .Where(p => words.Length > 0 && words.All(w => p.Description.ToLowerInvariant().Contains(w)))
                    .OrderBy(p => from == null ? 0 : Math.Pow(p.Latitude - from.Latitude, 2) + Math.Pow(p.Longitude - from.Longitude, 2))
                    .Select(p => new Prediction { PlaceId = p.Id, Description = p.Description })
                    .ToList();
                return Task.FromResult(new PlacesAutoCompleteResponse { Predictions = predictions });
            }
        }

        public static class Details
        {
            public static Task<PlacesDetailsResponse> QueryAsync(PlacesDetailsRequest request)
            {
                // Name is the place's whole description here, and an unknown id gives a null
                // Result rather than an error status from the service.
                var result = Places.Value.Where(p => p.Id == request.PlaceId)
                    .Select(p => new DetailsResult { PlaceId = p.Id, Name = p.Description, Geometry = new Geometry { Location = new Location { Latitude = p.Latitude, Longitude = p.Longitude } } })
                    .FirstOrDefault();
                return Task.FromResult(new PlacesDetailsResponse { Result = result });
            }
        }
    }
}
