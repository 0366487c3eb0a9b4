using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using priveTia.Business;

#nullable disable

namespace priveTia.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(PersistenceContext))]
    [Migration("20240227201804_InitialCreate")]
    public partial class InitialCreate : Migration
    {
    }
}
