/*
 * Derived forms close on Escape and report the key as handled; all other keys get default Form
 * processing.
 */
using System.Windows.Forms;

public class BaseForm : Form
{
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.Escape:
                Close();
                return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }
}
