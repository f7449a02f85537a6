/*
 * Gallery returned by GetGalleryAsync and GetAllGalleriesAsync: indexed panoramas, name, tour
 * mode, Guid and migration URL.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Eltador.Panorama.Dto
{
    public class PanoramaTour
    {
        public ICollection<TourPanorama> TourPanoramas { get; set; }
        public string Name { get; set; }
        
        /// <summary>
        /// Newtonsoft writes and reads this field by name, e.g. "TwoMarker", rather than by number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TourMode TourMode { get; set; }
        public Guid PanoramaTourGuid { get; set; }
        public string ChaosMigrationUrl { get; set; }
    }
}
