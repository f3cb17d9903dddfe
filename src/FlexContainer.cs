/*
 * Renders a sized placeholder for an embedded Flex file and registers the client scripts and JSON
 * configuration that embed it. Messages pass both ways as JSON. FlexCallObject sends data to the
 * client: it adds the configured state when the caller gave none, then stores the resulting string
 * in an Ajax-serialized property. ContainerCallObject receives data from the client: it parses the
 * string and raises IncomingObjectEvent. FlexState is shared by the outgoing messages and the
 * initial configuration.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;
using Gaia.WebWidgets;
using Gaia.WebWidgets.HtmlFormatting;
using NetServ.Net.Json;

namespace Ria.Web.Controls
{
    [DefaultProperty("FlexFile")]
    public class FlexContainer : GaiaControl, IAjaxControl
    {
        private Unit _width;
        private Unit _height;

        public event EventHandler<IncomingObjectEventArgs> IncomingObjectEvent;

        /// <summary>
        /// Holds the most recent string produced by FlexCallObject, serialized for Ajax under the
        /// name FlexCallObject.
        /// </summary>
        [AjaxSerializable("FlexCallObject")]
        private string AjaxFlexCallObject { get; set; }

        [Category("FlexContainer Configuration")]
        [Description("If the user doesn't have Flash installed you can specify custom content here")]
        public string AlternativeContent { get; set; }

        [Category("FlexContainer Configuration")]
        [Description("Specify the Flex File to embed")]
        public string FlexFile { get; set; }

        [Category("FlexContainer Configuration")]
        [Description("Enable or disable the Flash Context menu")]
        [DefaultValue(false)]
        public bool ShowFlashMenu { get; set; }

        [Category("FlexContainer Configuration")]
        [Description("Width of the FlexContainer")]
        [DefaultValue("400px")]
        public Unit Width
        {
            get
            {
                // An unset width falls back to 400px, matching the DefaultValue, so the rendered
                // style and the script never receive an empty size.
                if (_width.IsEmpty) return new Unit("400px");
                else return _width;
            }
            set
            {
                _width = value;
            }
        }

        [Category("FlexContainer Configuration")]
        [Description("Height of the FlexContainer")]
        [DefaultValue("290px")]
        public Unit Height
        {
            get
            {
                // Likewise, an unset height becomes 290px.
                if (_height.IsEmpty) return new Unit("290px");
                else return _height;
            }
            set
            {
                _height = value;
            }
        }

        [Description("Initial Flex state")]
        [Category("FlexContainer Configuration")]
        public string FlexState { get; set; }

        [Category("FlexContainer Configuration")]
        [Description("Initial Flex string data")]
        public string InitialData { get; set; }

        public void FlexCallObject(JsonObject arg)
        {
            // The caller's object is changed in place, and an explicit "state" always wins. For
            // example, FlexState "edit" with arg {"x":1} gives {"x":1,"state":"edit"}, while arg
            // {"state":"view"} is left unchanged.
            if (!arg.ContainsKey("state") && !string.IsNullOrEmpty(FlexState))
                arg.Add("state", FlexState);
            AjaxFlexCallObject = arg.ToJsonString();
        }

        [Method]
        internal void ContainerCallObject(string data)
        {
            // Without a subscriber the incoming string is never parsed, so malformed data goes
            // unnoticed.
            if (IncomingObjectEvent != null)
            {
                IncomingObjectEvent(this, new IncomingObjectEventArgs(JsonExtensions.ToJsonObject(data)));
            }
        }

        protected override void RenderControlHtml(XhtmlTagFactory create)
        {
            // The outer div takes ClientID as its id and the resolved Width and Height as its
            // style. The inner div, with the suffix "_object", holds AlternativeContent as a
            // paragraph only when that text is non-empty.
            using (create.Div(this.ClientID).SetStyle("width:{0};height:{1}", Width, Height))
            {
                using (create.Div(this.ClientID + "_object"))
                {
                    if (!string.IsNullOrEmpty(AlternativeContent))
                    {
                        using (create.P().WriteContent(AlternativeContent))
                        { }
                    }
                }
            }
        }

        protected override void IncludeScriptFiles()
        {
            base.IncludeScriptFiles();
            // Both resources share one completion callback name and are registered in this order,
            // with the embed library first.
            Manager.Instance.AddInclusionOfFileFromResource("Ria.Web.Controls.Scripts.flashembed.min.js", typeof(FlexContainer), "RiaWebControls.FlexContainer.browserFinishedLoading");
            Manager.Instance.AddInclusionOfFileFromResource("Ria.Web.Controls.Scripts.FlexContainer.js", typeof(FlexContainer), "RiaWebControls.FlexContainer.browserFinishedLoading");
        }

        string IAjaxControl.GetScript()
        {
            // The configuration is passed with the extra false argument because
            // GetConfigurationAsJson already returns JSON text, unlike the plain values in the
            // other properties.
            return
                new RegisterControl("RiaWebControls.FlexContainer", this.ClientID)
                    .AddProperty("name", this.ID)
                    .AddProperty("flexSrc", FlexFile)
                    .AddProperty("showFlashMenu", ShowFlashMenu)
                    .AddProperty("width", Width.ToString())
                    .AddProperty("height", Height.ToString()).AddProperty("cfg", GetConfigurationAsJson(), false).ToString();
        }

        private string GetConfigurationAsJson()
        {
            // Builds {"config":{"containerId":...,"state":...,"initialData":...}}, leaving out
            // state and initialData when they are null or empty.
            JsonObject cfg = new JsonObject {  { "containerId", this.ClientID } };
            if (!string.IsNullOrEmpty(FlexState))
                cfg.Add("state", FlexState);
            if (!string.IsNullOrEmpty(InitialData))
                cfg.Add("initialData", InitialData);
            return new JsonObject { { "config", cfg } }.ToJsonString();
        }
    }

    public class IncomingObjectEventArgs : EventArgs
    {
        public JsonObject Data { get; set; }

        /// <summary>
        /// Only this assembly can create these arguments, which carry the already parsed object.
        /// </summary>
        internal IncomingObjectEventArgs(JsonObject data)
        {
            Data = data;
        }
    }
}
