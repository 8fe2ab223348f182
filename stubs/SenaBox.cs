// Stand-in for the SenaBox dialog library, which no registry serves: the answer of a confirmation.
namespace SenaBox.Windows.Forms
{
    public enum VDialogResult { None, Yes, No }
}
