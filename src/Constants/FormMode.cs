/*
 * Enumerates the two modes a form runs in: DEFAULT and AFTERSEND.
 */
namespace EmailArchive.Constants
{
    public enum FormMode 
    { 
        DEFAULT,
        AFTERSEND
    }
}
