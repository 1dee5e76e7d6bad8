/*
 * Modal login dialog whose three public text boxes the caller fills before ShowDialog and reads
 * once it returns OK. Enter and Escape map to OK and Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EgDbMgrCommon
{
    /// <summary>
    /// Asks for the database (EZConnect, host:port/service), user and password.
    /// </summary>
    public class cLogInDlg : Form
    {
        public TextBox tb_Database = new TextBox();
        public TextBox tb_User = new TextBox();
        public TextBox tb_Password = new TextBox();

        public cLogInDlg()
        {
            string[] captions = { "Database:", "User:", "Password:" };
            TextBox[] boxes = { tb_Database, tb_User, tb_Password };
            for (int i = 0; i < boxes.Length; i++)
            {
                Label label = new Label();
                label.Text = captions[i];
                label.SetBounds(12, 15 + i * 28, 70, 15);
                // Rows sit 28 px apart, so the password box lands at y 12 + 2 * 28 = 68, its label
                // 3 px lower to line up with the text.
                boxes[i].SetBounds(90, 12 + i * 28, 198, 20);
                Controls.Add(label);
                Controls.Add(boxes[i]);
            }
            tb_Password.PasswordChar = '*';

            Button buOK = new Button();
            buOK.Text = "OK";
            // A button with a DialogResult closes the modal dialog with that result, with no Click
            // handler.
            buOK.DialogResult = DialogResult.OK;
            buOK.SetBounds(132, 98, 75, 23);
            Button buCancel = new Button();
            buCancel.Text = "Cancel";
            buCancel.DialogResult = DialogResult.Cancel;
            buCancel.SetBounds(213, 98, 75, 23);
            Controls.Add(buOK);
            Controls.Add(buCancel);

            AcceptButton = buOK;
            CancelButton = buCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 133);
            Text = "Log In";
        }
    }
}
