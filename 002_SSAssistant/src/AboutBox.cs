using System.Reflection;
using System.Windows.Forms;

namespace SSAssistant
{
    /// <summary>
    /// 關於：the assembly's title, version and copyright, read from its attributes.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            // A missing title attribute gives null through ?., so the caption is just 關於 and a
            // space.
            string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            this.Text = $"關於 {title}";
            this.labelProductName.Text = title;
            this.labelVersion.Text = $"版本 {assembly.GetName().Version}";
            this.labelCopyright.Text = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
        }
    }
}
