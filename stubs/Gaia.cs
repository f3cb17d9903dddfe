// Stand-in for Gaia.WebWidgets (Gaia Ajax), which no registry serves: only what Ria.Web.Controls calls.
using System;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using Gaia.WebWidgets.HtmlFormatting;

namespace Gaia.WebWidgets
{
    public interface IAjaxControl { string GetScript(); }

    public class MethodAttribute : Attribute { }

    public class AjaxSerializableAttribute : Attribute
    {
        internal readonly string Name;
        public AjaxSerializableAttribute(string name) { Name = name; }
    }

    public class RegisterControl
    {
        string _script;

        public RegisterControl(string type, string clientId)
        {
            clientId = GaiaControl.Encode(clientId);
            _script = "Gaia.controls[" + clientId + "]=new " + type + "(" + clientId + ",{";
        }

        public RegisterControl AddProperty(string name, object value, bool encode = true)
        {
            _script += GaiaControl.Encode(name) + ":" + (encode ? GaiaControl.Encode(value) : value) + ",";
            return this;
        }

        public override string ToString() { return _script + "});"; }
    }

    public class Manager
    {
        public static readonly Manager Instance = new Manager();

        public void AddInclusionOfFileFromResource(string resource, Type type, string loadedFlag)
        {
            using (StreamReader reader = new StreamReader(type.Assembly.GetManifestResourceStream(resource)))
                ((Page)HttpContext.Current.Handler).ClientScript.RegisterClientScriptBlock(type, resource, reader.ReadToEnd(), true);
        }
    }

    public abstract class GaiaControl : Control
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static string Encode(object value) { return new JavaScriptSerializer().Serialize(value); }

        bool IsCallback { get { return Page.Request.Form["gaia.id"] == ClientID; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsCallback) return;
            MethodInfo method = GetType().GetMethod(Page.Request.Form["gaia.method"], Members);
            if (method == null || !method.IsDefined(typeof(MethodAttribute), true))
                throw new HttpException(400, "No such method");
            method.Invoke(this, Page.Request.Form.GetValues("gaia.args"));
        }

        // Sends each AjaxSerializable value to the client object, alone as the answer to a callback.
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            string calls = "";
            foreach (PropertyInfo property in GetType().GetProperties(Members))
                foreach (AjaxSerializableAttribute attribute in property.GetCustomAttributes(typeof(AjaxSerializableAttribute), true))
                    if (property.GetValue(this, null) is object value)
                        calls += "Gaia.controls[" + Encode(ClientID) + "].set" + attribute.Name + "(" + Encode(value) + ");";
            if (IsCallback)
            {
                Page.Response.Write(calls);
                Page.Response.End();
            }
            IncludeScriptFiles();
            Page.ClientScript.RegisterStartupScript(typeof(GaiaControl), ClientID, ((IAjaxControl)this).GetScript() + calls, true);
        }

        protected virtual void IncludeScriptFiles()
        {
            Manager.Instance.AddInclusionOfFileFromResource("Stubs.Gaia.js", typeof(GaiaControl), "Gaia");
        }

        protected override void Render(HtmlTextWriter writer) { RenderControlHtml(new XhtmlTagFactory(writer)); }

        protected abstract void RenderControlHtml(XhtmlTagFactory create);
    }
}

namespace Gaia.WebWidgets.HtmlFormatting
{
    // Its tags are the factory itself: Dispose ends the innermost open tag.
    public class XhtmlTagFactory : IDisposable
    {
        readonly HtmlTextWriter _writer;
        string _pendingTag;

        public XhtmlTagFactory(HtmlTextWriter writer) { _writer = writer; }

        public XhtmlTagFactory Div(string id)
        {
            Start("div");
            _writer.AddAttribute("id", id);
            return this;
        }

        public XhtmlTagFactory P() { return Start("p"); }

        public XhtmlTagFactory SetStyle(string format, params object[] args)
        {
            _writer.AddAttribute("style", string.Format(format, args));
            return this;
        }

        public XhtmlTagFactory WriteContent(string text)
        {
            Start(null)._writer.Write(text);
            return this;
        }

        public void Dispose() { Start(null)._writer.RenderEndTag(); }

        // Writes the start tag waiting for its attributes, and lets tag wait.
        XhtmlTagFactory Start(string tag)
        {
            if (_pendingTag != null) _writer.RenderBeginTag(_pendingTag);
            _pendingTag = tag;
            return this;
        }
    }
}
