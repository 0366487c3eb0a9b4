/*
 * Maps one row of dbo.codingImage: an image file name of at most 20 characters, its sequence, its
 * camera type and the coding it belongs to.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace priveTia.DTO
{
    [Table("codingImage", Schema = "dbo")]
    public class CodingImage
    {
        [Column("codingId", Order = 0)]
        public int? CodingId { get; set; }

        [Column("imageSeq", Order = 1)]
        public int Sequence { get; set; }

        [Column("cameraType", Order = 2)]
        public int Type { get; set; }

        [Column("name")]
        [MaxLength(20), Required]
        public string ImageName { get; set; }

        [Column("fileDate")]
        public DateTime FileDate { get; set; }

        /// <summary>
        /// JsonIgnore keeps this navigation out of exported JSON, so an exported record carries
        /// only CodingId, which Import remaps.
        /// </summary>
        [ForeignKey("CodingId"), JsonIgnore]
        public virtual Coding Coding { get; set; }
    }
}
