using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Fixed choices offered by the connector.
    /// </summary>
    public static class Options
    {
        /// <summary>
        /// Content type mime types I can see from SOAP file (ie 45)
        /// </summary>
        public static IEnumerable<string> GetContentTypes()
        {
            // From http://wiki.servicenow.com/?title=Email#gsc.tab=0
            yield return "application/msword"; // .doc, .dot
            yield return "application/pdf"; // .pdf
            yield return "application/postscript"; // .ps, .ai, .eps
            yield return "application/vnd.ms-excel"; // .xls, .xlt, .xla
            yield return "application/json"; // .json
            yield return "application/javascript"; // .js
            yield return "application/vnd.ms-powerpoint"; // .pot, .pps, .ppt
            yield return "application/vnd.oasis.opendocument.text"; //odt
            yield return "application/vnd.oasis.opendocument.spreadsheet"; //ods
            yield return "application/vnd.oasis.opendocument.presentation"; //odp
            yield return "application/vnd.oasis.graphics"; //odg
            yield return "application/ogg"; // .ogx
            yield return "application/vnd.openxmlformats-officedocument.presentationml.presentation"; //.pptx
            yield return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"; //.xlsx
            yield return "application/vnd.openxmlformats-officedocument.wordprocessingml.document"; //.docx
            // Both gzip types are listed, so either name used on a record is offered.
            yield return "application/x-gzip"; // .gz
            yield return "application/x-rar-compressed"; // .rar
            yield return "application/gzip"; // .gzip
            yield return "application/xml"; // .xml
            yield return "application/x-tar"; // .tar
            yield return "application/zip"; // .zip

            yield return "audio/basic"; // .au, .snd
            yield return "audio/mp4"; // .m4a
            yield return "audio/mpeg"; // .mp3, .mpga, .mp2
            yield return "audio/ogg"; // .oga, .ogg, .spx
            yield return "audio/vorbis"; // .ogg
            yield return "audio/x-ms-wma"; // .wma
            yield return "audio/vnd.rn-realaudio"; // .ra, .ram
            yield return "audio/vnd.wave"; // .wav
            yield return "audio/webm"; // .webm

            yield return "image/gif"; // .gif
            yield return "image/jpeg"; // .jpg, jpeg
            yield return "image/png"; // .png
            yield return "image/tiff"; // .tiff

            // Has no extension note, unlike the entries around it.
            yield return "text/css";
            yield return "text/csv"; // .csv
            yield return "text/html"; // .html, .html5
            yield return "text/plain"; // .txt, .plain
            yield return "text/richtext"; // .rtf
            yield return "text/xml"; // .xml

            yield return "video/mpeg"; // .mpeg
            yield return "video/mp4"; // .mp4
            yield return "video/ogg"; // .ogv
            yield return "video/quicktime"; // .mov
            yield return "video/x-ms-wmv"; // .wmv
        }

    }
}
