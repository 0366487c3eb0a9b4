using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace priveTia.DTO
{
    /// <summary>
    /// A login of the program. Only active users (Active == 1) may log in.
    /// </summary>
    [Table("user", Schema = "dbo")]
    public class User
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("userId")]
        public int UserId { get; set; }

        [Column("login")]
        public string Login { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("password")]
        public string Password { get; set; }

        /// <summary>
        /// A ProfileType value.
        /// </summary>
        [Column("profileType")]
        public int ProfileType { get; set; }

        [Column("userActive")]
        public int Active { get; set; }
    }
}
