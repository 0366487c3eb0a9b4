
/*
 * Declares two enums whose members get integer values from zero in declaration order.
 */
namespace priveTia.DTO
{
    public enum StatusProject
    {
        /// <summary>
        /// OPEN is 0 and CLOSED is 3.
        /// </summary>
        OPEN,
        ACTIVE,
        WORKING,
        CLOSED
    }
    public enum ProfileType
    {
        ADMIN,
        CODER,
        AUDIT
    }
}
