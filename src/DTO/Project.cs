/*
 * Maps one row of dbo.project through data-annotation attributes, each property to the column
 * named on it. ProjectId is the key and an identity column, so the database assigns it, and it
 * stays null on a project that has not been stored. CodingPosition, OriginalProjectId and
 * LastExportDate are nullable as well.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace priveTia.DTO
{
    /// <summary>
    /// One surveyed road section: its description, road, coder, kilometre range and the folder
    /// holding its camera photos.
    /// </summary>
    [Table("project", Schema = "dbo")]
    public class Project
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("projectId")]
        public int? ProjectId { get; set; }

        [Column("projectDescription")]
        public string ProjectDescription { get; set; }

        [Column("projectPath")]
        public string ProjectPath { get; set; }

        [Column("road")]
        public string Road { get; set; }

        [Column("coderName")]
        public string CoderName { get; set; }

        [Column("section")]
        public string Section { get; set; }

        /// <summary>
        /// A StatusProject value; new projects are OPEN (0).
        /// </summary>
        [Column("status")]
        public int Status { get; set; }

        /// <summary>
        /// KmStart and KmEnd bound the section in kilometres; decimal keeps the stored values exact
        /// rather than rounding them as binary fractions.
        /// </summary>
        [Column("kmStart")]
        public decimal KmStart { get; set; }

        [Column("kmEnd")]
        public decimal KmEnd { get; set; }

        [Column("surveySheetName")]
        public string SurveySheetName { get; set; }

        [Column("codingPosition")]
        public int? CodingPosition { get; set; }

        [Column("externalUrl")]
        public string ExternalUrl { get; set; }

        [Column("originalProjectId")]
        public int? OriginalProjectId { get; set; }

        [Column("lastExportDate")]
        public DateTime? LastExportDate { get; set; }
    }
}
