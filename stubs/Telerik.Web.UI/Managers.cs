// Stands in for Telerik's script, style sheet, ajax and input managers, which no registry here
// serves: only the types and members that Default.aspx and its code-behind use.
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public class RadScriptManager : ScriptManager
    {
    }

    // There are no Telerik style sheets to combine, so it renders nothing.
    public class RadStyleSheetManager : Control
    {
    }

    public class RadAjaxManager : Control
    {
        public void Alert(string message)
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "alert",
                "Sys.Application.add_load(function () { alert(" + HttpUtility.JavaScriptStringEncode(message, true) + "); });", true);
        }
    }

    public class TargetInput
    {
        public TargetInput(string controlID, bool enabled)
        {
            ControlID = controlID;
            Enabled = enabled;
        }

        public string ControlID { get; private set; }

        public bool Enabled { get; private set; }
    }

    public class NumericTextBoxSetting : Control
    {
        public NumericTextBoxSetting()
        {
            TargetControls = new List<TargetInput>();
        }

        public string BehaviorID { get; set; }

        public List<TargetInput> TargetControls { get; private set; }
    }

    // Holds the settings declared in its markup, and renders a script that lets the enabled target
    // inputs of its numeric settings take digits only.
    public class RadInputManager : Control
    {
        public Control GetSettingByBehaviorID(string behaviorID)
        {
            return Controls.OfType<NumericTextBoxSetting>().FirstOrDefault(setting => setting.BehaviorID == behaviorID);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string[] names = Controls.OfType<NumericTextBoxSetting>().SelectMany(setting => setting.TargetControls)
                .Where(target => target.Enabled).Select(target => target.ControlID).ToArray();
            writer.Write("<script type=\"text/javascript\">var numericInputs = " + new JavaScriptSerializer().Serialize(names)
                + "; document.addEventListener('keypress', function (e) { if (numericInputs.indexOf(e.target.name) >= 0 && !/\\d/.test(e.key)) e.preventDefault(); });</script>");
        }
    }
}
