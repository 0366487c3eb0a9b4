/*
 * Maps one row of dbo.imageImport: an image's external URL and file name, the project it belongs
 * to with that project's original id, the file name it is stored under, and a nullable import
 * date. SeqImport and CameraType carry column orders 0 and 1.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace priveTia.DTO.Import
{
    /// <summary>
    /// One image brought in from outside, keyed by import sequence and camera type.
    /// </summary>
    [Table("imageImport", Schema = "dbo")]
    public class ImageImport
    {
        [Column("seqImport", Order = 0)]
        public long SeqImport { get; set; }

        [Column("cameraType", Order = 1)]
        public int CameraType { get; set; }

        [Column("projectId")]
        public int ProjectId { get; set; }

        [Column("originalProjectId")]
        public int OriginalProjectId { get; set; }

        [Column("externalUrl")]
        public string ExternalUrl { get; set; }

        [Column("externalFileName")]
        public string ExternalFileName { get; set; }

        [Column("destinationFileName")]
        public string DestinationFileName { get; set; }

        [Column("importDate")]
        public DateTime? ImportDate { get; set; }
    }
}
