/*
 * Builds a WPF launcher window with three categories (network, display, system), each offering up
 * to three feature links that start helper programs and show status read from a native support
 * library. The startup chain in OnContentRendered runs in a fixed order: native InitGlobals,
 * command-line parsing, Localizer filling category text, BuildRegArray collecting registry
 * features into g_RegListFound, SetButtons filling the static ButtonList/AppList/DescList arrays,
 * and then xmlwritefile serializing those arrays to QSPath. The XAML data provider "QuickSetDS" is
 * then pointed at that file, and the links bind to it. Hovering a link calls SetStatus through the
 * native status exports, and clicking one starts the matching AppList entry. Closing releases the
 * native globals, deletes the XML file and ends the process.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Resources;
using System.Windows.Media.Imaging;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Principal;
using System.Globalization;
using System.Collections.Specialized;
using System.Windows.Media.Effects;
using System.ServiceProcess;
using System.Security.AccessControl;

namespace QSUI
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// MaxLeftSideButtons sizes the per-category arrays to three sections, and
        /// MaxRightSideButtons gives each section four columns. SetButtons can fill the fourth
        /// column in the system section, but xmlwritefile and the three Link click handlers only
        /// read columns 0 to 2.
        /// </summary>
        const int MaxLeftSideButtons = 3;
        const int MaxRightSideButtons = 4;
        /// <summary>
        /// These section indexes serve both as MasterList.SelectedIndex values and as the first
        /// index into the category arrays. OnLeftMenuClick ignores any index outside 0 to
        /// SystemSection.
        /// </summary>
        const int NetSection = 0;
        const int DisplaySection = 1;
        const int SystemSection = 2;
        /// <summary>
        /// Receives the value that Wow64DisableWow64FsRedirection writes in LaunchMC.
        /// </summary>
        IntPtr RedirectPointer = new IntPtr();
        /// <summary>
        /// Lets the sizing block in OnContentRendered run only once.
        /// </summary>
        bool neverRendered = true;

        /// <summary>
        /// SetStatus picks which status to query by comparing a link's text with strings from this
        /// manager. A link's text must therefore equal the resource value exactly for its status to
        /// appear.
        /// </summary>
        public ResourceManager LocRM = new ResourceManager("QSUI.Resource1", Assembly.GetExecutingAssembly());
        //Start of dllimports
        //the following imports are wrapper for the CPL.  The export were more difficult to wrap, since they use globals.

        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitGlobals();

        /// <summary>
        /// InitGlobals and ReleaseGlobals bracket the window's life: OnContentRendered calls the
        /// first and OnClosed the second. Both calls sit in empty catch blocks, so a missing DLL or
        /// entry point does not stop the window.
        /// </summary>
        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseGlobals();

        /// <summary>
        /// Each status export returns true on success and writes its result through the ref
        /// argument. Callers read that argument only when the return value is true.
        /// </summary>
        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetALSStatus(ref bool bStatus);

        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetDPSTStatus(ref bool l_bStatus);

        /// <summary>
        /// Writes the current profile name into the StringBuilder. SetStatus gives the builder a
        /// capacity of 260 characters.
        /// </summary>
        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetLPStatus([MarshalAs(UnmanagedType.LPWStr)] StringBuilder szProfileName, ref bool bStatus);

        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetLomStatus(ref bool bStatus);

        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetWiFiCatcherStatus(ref bool bStatus);

        /// <summary>
        /// Fills one byte whose low three bits MyGetSwitchStatus decodes.
        /// </summary>
        [DllImport("LaunchPnlSupport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetSwitchStatus(ref byte bStatus);

        /// <summary>
        /// Turns off WOW64 file system redirection for the calling thread and stores the previous
        /// state through the ref argument.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr RedirectPointer);

        //END OF DLLIMPORTS    
        public string s_gParms = "";
        /// <summary>
        /// Mystart uses this prefix in a string replace to build the 64-bit path to
        /// NicConfigSvcDlg.exe.
        /// </summary>
        static public string s_gProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        /// <summary>
        /// LaunchMC builds the mblctr.exe path from this folder.
        /// </summary>
        static public string s_gSystem32Path = Environment.GetFolderPath(Environment.SpecialFolder.System);
        static public string s_gapplocaldata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Sits in the user's local application data folder, so each user reads and writes a file
        /// of their own.
        /// </summary>
        static public string QSPath = s_gapplocaldata + "\\QuickSet.xml";

        /// <summary>
        /// Holds the feature names whose registry value is positive. BuildRegArray adds entries,
        /// and SetButtons removes some of them as it places buttons.
        /// </summary>
        private static ArrayList g_RegListFound = new ArrayList();

        /// <summary>
        /// Localizer fills CatList and MainDesc. ParmList is matched exactly and case-sensitively
        /// against the first command-line argument, and ImageList uses the same section indexes.
        /// </summary>
        private static string[] CatList = new string[MaxLeftSideButtons];
        private static string[] ParmList = new string[MaxLeftSideButtons] { "Network", "Display", "System" };
        private static string[] MainDesc = new string[MaxLeftSideButtons];
        private static string[] ImageList = new string[MaxLeftSideButtons] { "network_sq2_256.png", "Display256.png", "system_info_blue_256.png" };
        /// <summary>
        /// ButtonList, AppList and DescList share [section, column] indexing, and slots SetButtons
        /// does not fill stay null. xmlwritefile leaves out a FeatureN element when its ButtonList
        /// slot is null.
        /// </summary>
        private static string[,] ButtonList = new string[MaxLeftSideButtons, MaxRightSideButtons];     //buttons, three catigories, 4 per catigory
        private static string[,] AppList = new string[MaxLeftSideButtons, MaxRightSideButtons];
        private static string[,] DescList = new string[MaxLeftSideButtons, MaxRightSideButtons];

        private static string ns = "QSUI";
        /// <summary>
        /// Cleared while SetStatus runs. OnMouseEnter skips SetStatus while it is false, so status
        /// queries do not overlap.
        /// </summary>
        public bool StatusOkToCall = true;
        /// <summary>
        /// One effect instance is shared by all three links, and SetGlowGold sets its properties
        /// again on every call.
        /// </summary>
        private OuterGlowBitmapEffect GoldGlow = new OuterGlowBitmapEffect();
        private System.Windows.Media.Color GoldColor = new System.Windows.Media.Color();
        private static bool FirstInstance = false;
        /// <summary>
        /// FirstInstance receives createdNew, so it is true only in the process that created this
        /// named mutex. A second copy exits in the constructor before any window is built. The
        /// static field keeps the mutex referenced for the life of the process.
        /// </summary>
        private static System.Threading.Mutex mutex = new Mutex(false, "Local\\MyAppName", out FirstInstance);
        /// <summary>
        /// Set by an "all" argument in any letter case. It makes SetButtons add every optional
        /// feature regardless of the registry or the service state.
        /// </summary>
        private bool ShowAllOptions = false;
        /// <summary>
        /// The startup folder with a trailing backslash; it prefixes the helper executables and the
        /// help path.
        /// </summary>
        private string ThisPath = System.Windows.Forms.Application.StartupPath + "\\";

        /// <summary>
        /// Fills the category names and descriptions that xmlwritefile writes, so it must run
        /// before xmlwritefile. It also sets the return link's text.
        /// </summary>
        public void Localizer()
        {
            CatList[NetSection] = LocRM.GetString("IDS_QSUI_Catagory_NETWORK");
            CatList[DisplaySection] = LocRM.GetString("IDS_QSUI_Catagory_DISPLAY");
            CatList[SystemSection] = LocRM.GetString("IDS_QSUI_Catagory_SYSTEM");

            MainDesc[NetSection] = LocRM.GetString("IDS_QSUI_Network_Description");
            MainDesc[DisplaySection] = LocRM.GetString("IDS_QSUI_Display_Description");
            MainDesc[SystemSection] = LocRM.GetString("IDS_QSUI_System_Information_Description");
            ReturnToMClink.Text = LocRM.GetString("IDS_MOB_CENTER");
        }

        public Window1()
        {

            if (FirstInstance)
            {
                InitializeComponent();
            }
            else
            {
                System.Environment.Exit(0);
            }
        }

        /// <summary>
        /// Manifest resources are named with the assembly's simple name as a prefix, so
        /// "Display256.png" is looked up as "&lt;assembly name&gt;.Display256.png". The comparison
        /// is exact and case-sensitive, and it returns null when nothing matches, which SetImages
        /// handles by leaving the images as they are.
        /// </summary>
        public Stream MyGetResource(string filename)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            filename = asm.GetName().Name + "." + filename;
            string[] names = asm.GetManifestResourceNames();

            foreach (string name in names)
            {
                if (name == filename)
                    return asm.GetManifestResourceStream(name);
            }
            return null;
        }

        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            // F1 opens ThisPath + "\help\" + the GetLangDir code + "\index.htm" through
            // Process.Start, which uses the shell's file association. Any failure is swallowed,
            // and base.OnKeyUp still runs for every key.
            if (e.Key == System.Windows.Input.Key.F1)
            {
                string HelpFile = "";

                try
                {

                    HelpFile = ThisPath + "\\help\\" + GetLangDir() + "\\index.htm";
                }
                catch
                { }

                try
                {
                    System.Diagnostics.Process.Start(HelpFile);
                }
                catch { }
            }
            base.OnKeyUp(e);
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnContentRendered(System.EventArgs e)
        {
            try
            {
                // Any exception from the native call, such as the DLL being absent, is ignored, so
                // the window still loads without status data.
                InitGlobals();
            }
            catch { }
            // Must run before SetButtons, because it sets ShowAllOptions, which SetButtons reads.
            CheckCommandLineParamaters();
            Localizer();
            // BuildRegArray has to fill g_RegListFound before SetButtons checks it; xmlwritefile
            // then serializes the arrays SetButtons just filled.
            BuildRegArray();
            SetButtons();
            xmlwritefile();
            // Assigning Source makes the provider load the file just written. An exception here,
            // such as from the Uri constructor, is swallowed and leaves the bindings empty.
            XmlDataProvider QuickSetXML = (XmlDataProvider)this.Resources["QuickSetDS"];

            try
            {
                QuickSetXML.Source = new Uri(QSPath);
            }
            catch (Exception) { }

            // Fills GoldColor before any hover can copy it into GoldGlow.
            MakeColors();
            InitRightside();

            if (neverRendered)
            {
                // Don't run again for subsequent navigations
                SizeToContent = SizeToContent.Manual;

                // Make the page fill the available space in the frame
                FrameworkElement content = Content as FrameworkElement;

                if (content != null)
                {
                    // NaN width and height mean automatic size, so the content stretches with the
                    // window once SizeToContent is Manual.
                    content.Width = Double.NaN;
                    content.Height = Double.NaN;
                }

                neverRendered = false;
            }
            base.OnContentRendered(e);
        }

        public void SetImages(string ImageName)
        {
            // Decodes the embedded image at 256 pixels wide and shows the same bitmap in both the
            // corner image and the watermark.
            BitmapImage bi = new BitmapImage();
            Stream ImageStream = MyGetResource(ImageName);
            if (ImageStream != null)
            {
                bi.BeginInit();
                bi.StreamSource = ImageStream;
                bi.DecodePixelWidth = 256;
                bi.EndInit();

                UpperRightImage.Source = bi;
                Watermark.Source = bi;
            }
        }
        public void OnLeftMenuClick(Object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and the range check skips that case.
            int x = MasterList.SelectedIndex;
            if (x >= 0 && x <= SystemSection)
            {
                SetImages(ImageList[x]);
            }
        }
        public void MakeColors()
        {
            // Sets scRGB channels: full red, strong green, little blue, and half alpha.
            GoldColor.ScA = 0.5f;
            GoldColor.ScB = 0.2f;
            GoldColor.ScG = 0.8f;
            GoldColor.ScR = 1.0f;
        }
        protected override void OnClosed(System.EventArgs e)
        {
            // Deleting QSPath means each launch writes a fresh file. Environment.Exit then ends
            // the whole process, not just this window.
            RedirectPointer = IntPtr.Zero;

            try
            {
                ReleaseGlobals();
            }
            catch { }

            try { File.Delete(QSPath); }
            catch { }
            System.Environment.Exit(0);	// This little hack fixes the problem that is left running. This is really dangerous.
            base.OnClosed(e);
        }

        private void InitRightside()
        {
            RightSideFadeIn();
        }

        private void CheckCommandLineParamaters()
        {
            // Element 0 of GetCommandLineArgs is the program path, so a count above 1 means at
            // least one user argument; only the first is read. For example, "Display" selects
            // index 1 and loads Display256.png. An argument that matches no ParmList entry,
            // including "all", selects nothing and sets no image; only the no-argument path sets
            // the network image.
            int NumArgs = Environment.GetCommandLineArgs().Length;
            if (NumArgs > 1)    //has parameters
            {
                s_gParms = Environment.GetCommandLineArgs()[1];
                for (int x = 0; x < ParmList.Length; x++)
                {
                    if (s_gParms == ParmList[x])
                    {
                        MasterList.SelectedIndex = x;
                        SetImages(ImageList[x]);
                    }
                }
                if (s_gParms.ToLower() == "all")
                {
                    ShowAllOptions = true;
                }
            }
            else  //no parameters - start with network page
            {
                SetImages(ImageList[NetSection]);
            }
        }

        private void SetGlowGold(int LinkNumber)
        {
            // Only values 1 to 3 attach the glow. Earlier glows are not removed here, because
            // OnMouseLeave clears them through SetGlowOff.
            GoldGlow.GlowColor = GoldColor;
            GoldGlow.GlowSize = 24;
            GoldGlow.Opacity = .6;
            if (LinkNumber == 1) Link1.BitmapEffect = GoldGlow;
            if (LinkNumber == 2) Link2.BitmapEffect = GoldGlow;
            if (LinkNumber == 3) Link3.BitmapEffect = GoldGlow;
        }
        private void SetGlowOff()
        {
            Link1.BitmapEffect = null;
            Link2.BitmapEffect = null;
            Link3.BitmapEffect = null;
        }
        private void MoveDot(ContentControl Feature)
        {
            // Only Link1's text is checked. The dot is placed at x = 15 with its top matching the
            // hovered feature control's top margin.
            if (Link1.Text.Length > 0)
            {
                KCdot.Visibility = Visibility.Visible;
                KCdot.Margin = new Thickness(15, Feature.Margin.Top, 0, 0);
            }
        }

        public static void xmlwritefile()
        {
            // Writes UTF-16 XML to QSPath with a QuickSet root, a timestamp comment, and one
            // Category per CatList entry in section order. Each Category holds Name, Description,
            // Feature1 to Feature3 when set, and Desc1 to Desc3 always. If the writer cannot be
            // created, the method returns without writing anything.
            System.Xml.XmlTextWriter textWriter;

            try
            {
                textWriter = new XmlTextWriter(QSPath, System.Text.Encoding.Unicode);
            }
            catch
            {
                return;

            }

            textWriter.WriteStartDocument();
            // write the root element
            textWriter.WriteStartElement("QuickSet");
            // Write comment about item tag
            string text = System.DateTime.Now.ToShortDateString() + " - " + System.DateTime.Now.ToShortTimeString();
            textWriter.WriteComment(text);

            for (int x = 0; x < CatList.Length; x++)
            {
                textWriter.WriteStartElement("Category");

                textWriter.WriteStartElement("Name");
                textWriter.WriteString(CatList[x]);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("Description");
                textWriter.WriteString(MainDesc[x]);
                textWriter.WriteEndElement();

                // Only the first three columns are written, matching the three links and the
                // Desc1–Desc3 XPaths used in OnMouseEnter.
                if (ButtonList[x, 0] != null)
                {
                    textWriter.WriteStartElement("Feature1");
                    textWriter.WriteString(ButtonList[x, 0]);
                    textWriter.WriteEndElement();
                }
                if (ButtonList[x, 1] != null)
                {
                    textWriter.WriteStartElement("Feature2");
                    textWriter.WriteString(ButtonList[x, 1]);
                    textWriter.WriteEndElement();
                }
                if (ButtonList[x, 2] != null)
                {
                    textWriter.WriteStartElement("Feature3");
                    textWriter.WriteString(ButtonList[x, 2]);
                    textWriter.WriteEndElement();
                }

                textWriter.WriteStartElement("Desc1");
                textWriter.WriteString(DescList[x, 0]);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("Desc2");
                textWriter.WriteString(DescList[x, 1]);
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("Desc3");
                textWriter.WriteString(DescList[x, 2]);
                textWriter.WriteEndElement();


                textWriter.WriteEndElement();
            }
            textWriter.WriteEndElement();
            textWriter.Flush();
            textWriter.Close();
        }
        private static void BuildRegArray()
        {
            // ReadRegistry looks each name up in upper case, and a positive value adds the name in
            // its original spelling. For example, a value of 1 under "GAMING" adds "gaming", which
            // SetButtons then finds.
            string[] QSDevRegistry = new string[] { "DispConfig", "LocationProfiler", "LocationProfiler_Support", "LomLowPower", "PanelBrightness", "WiFiLocRadioCtrl", "WifiCatcher_Support", "gaming", "PanelBrightness_Support", "LLPSVC_Support", "Bali LEDs", "button" };
            for (int x = 0; x < QSDevRegistry.Length; x++)
            {
                if (ReadRegistry(QSDevRegistry[x]) > 0)
                {
                    g_RegListFound.Add(QSDevRegistry[x]);
                }
            }
        }

        private void SetStatus(string LinkText)
        {
            // Stays false until the end of the method, which blocks re-entry from OnMouseEnter
            // while the native calls run.
            StatusOkToCall = false;
            bool On = true;
            Thread.BeginCriticalRegion();
            bool IsOkay = false;
            // Each branch compares the link text with one localized feature name and either
            // replaces Status.Text or appends to it.
            if (LinkText == LocRM.GetString("IDS_QSUI_LLP"))
            {
                try
                {
                    IsOkay = GetLomStatus(ref On);
                }
                catch { }
                if (IsOkay == true)
                {
                    if (On == true)
                        Status.Text = LocRM.GetString("IDS_QSUI_LLP_ON") + "\n";
                    else
                        Status.Text = LocRM.GetString("IDS_QSUI_LLP_OFF") + "\n";
                }
                else
                {
                    BadStatus("GetLomStatus ", true);
                }
            }
            if (LinkText == LocRM.GetString("IDS_QSUI_LP"))
            {
                string TempString = "";
                // Capacity of 260 characters for the profile name the native call writes.
                StringBuilder LocationString = new StringBuilder(260);
                bool bAdaptorSwitching = false;
                try
                {
                    IsOkay = GetLPStatus(LocationString, ref bAdaptorSwitching);
                }
                catch { }
                // Read before the success check; the result is used only when IsOkay is true.
                TempString = LocationString.ToString();
                if (IsOkay == true)
                {
                    // An empty profile name shows the "none" text instead of a blank name.
                    if (TempString != "")
                    {
                        Status.Text = LocRM.GetString("IDS_QSUI_LocationProfiler_Status") + " " + TempString + "\n";
                    }
                    else
                    {
                        Status.Text = LocRM.GetString("IDS_QSUI_LP_Status_NONE") + "\n";
                    }
                    // The adaptor-switching state is appended after the profile line.
                    if (bAdaptorSwitching == true)
                    {
                        Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_Adaptor_Switching_ON");
                    }
                    else
                    { Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_Adaptor_Switching_OFF"); }
                }
                else
                {
                    BadStatus("GetLPStatus ", true);
                }

            }
            if (LinkText == LocRM.GetString("IDS_QSUI_WifiRadioControl"))
            {
                try
                {
                    IsOkay = GetWiFiCatcherStatus(ref On);
                }
                catch { }
                if (IsOkay == true)
                {
                    if (On == true)
                        Status.Text = LocRM.GetString("IDS_QSUI_WifiCatcher_ON") + "\n";
                    else
                        Status.Text = LocRM.GetString("IDS_QSUI_WifiCatcher_OFF") + "\n";
                }
                else
                {
                    // Passing false keeps any existing text, so the switch line below is still
                    // appended after it.
                    BadStatus("GetWiFiCatcherStatus", false);
                }
                // Adds the switch label, then MyGetSwitchStatus appends the radios that are
                // switched on.
                Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_Switch") + " ";
                MyGetSwitchStatus();
            }
            if (LinkText == LocRM.GetString("IDS_QSUI_RadioControl"))
            {
                // Unlike the other branches, this one appends to whatever Status already shows
                // instead of replacing it.
                Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_FNF2") + " ";

                MyGetSwitchStatus();
            }

            if (LinkText == LocRM.GetString("IDS_QSUI_Brightness"))
            {
                try
                {
                    IsOkay = GetALSStatus(ref On);
                }
                catch { }
                if (IsOkay == true)
                {
                    if (On == true)
                        Status.Text = LocRM.GetString("IDS_Brightness_ON") + "\n";
                    else
                        Status.Text = LocRM.GetString("IDS_Brightness_OFF") + "\n";
                }
                else
                {
                    BadStatus("GetALSStatus ", true);
                }
                // Reuses On and IsOkay from the ALS call; the DPST line is appended below the
                // brightness line.
                try
                {
                    IsOkay = GetDPSTStatus(ref On);
                }
                catch { }
                if (IsOkay == true)
                {
                    if (On == true)
                    {
                        if (On == true)
                        {
                            Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_DPST_ON") + "\n";
                        }
                        else
                        {
                            Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_DPST_OFF") + "\n";
                        }

                    }
                }
                else
                {
                    BadStatus("GetDPSTStatus ", false);
                }
            }
            // These features have no native status, so the status text is cleared.
            if (LinkText == LocRM.GetString("IDS_QSUI_Hotkeys"))
            {
                Status.Text = "";
            }
            if (LinkText == LocRM.GetString("IDS_QSUI_System_Information"))
            {
                Status.Text = "";
            }
            if (LinkText == LocRM.GetString("IDS_QSUI_Gaming"))
            {
                Status.Text = "";
            }

            Thread.EndCriticalRegion();
            // Restyles the status area after the text is set, because RightSideFadeIn checks the
            // new text length.
            RightSideFadeIn();
            StatusOkToCall = true;
        }

        public void MyGetSwitchStatus()
        {
            // The font starts at 14 and drops to 12 when the mobile broadband string is appended.
            // RightSideFadeOut restores it to 16.
            Status.FontSize = 14;
            byte SwitchStatus = 0;
            bool IsOkay = false;
            try
            {
                IsOkay = GetSwitchStatus(ref SwitchStatus);
            }
            catch { }

            BitVector32 Tempbits = new BitVector32(SwitchStatus);
          
            // CreateMask(0), (1) and (2) give the masks 1, 2 and 4, one bit per radio.
            int WiFiMask = BitVector32.CreateMask(0);       //wifi
            int BlueToothMask = BitVector32.CreateMask(1);       //bt
            int MobileBBMask = BitVector32.CreateMask(2);       //wwan

            if (IsOkay == true)
            {
                // For example, a byte of 5 sets bits 0 and 2 and appends "Wi-Fi, " followed by the
                // mobile string. A byte of 2 appends "BlueTooth", and 0 appends the "none" string.
                if ((Tempbits[WiFiMask] == true) || (Tempbits[BlueToothMask] == true) || (Tempbits[MobileBBMask] == true))
                {
                    if (Tempbits[WiFiMask] == true)
                    {
                        Status.Text = Status.Text + "Wi-Fi";
                    }
                    if ((Tempbits[WiFiMask] == true) && (Tempbits[BlueToothMask] == true))
                    {
                        Status.Text = Status.Text + ", ";
                    }

                    if (Tempbits[BlueToothMask] == true)
                    {
                        Status.Text = Status.Text + "BlueTooth";
                    }

                    // A separator goes before the mobile entry only if Wi-Fi or Bluetooth was
                    // written before it.
                    if ((Tempbits[MobileBBMask] == true) && ((Tempbits[WiFiMask] == true) || (Tempbits[BlueToothMask] == true)))
                    {
                        Status.Text = Status.Text + ", ";
                    }
                    if (Tempbits[MobileBBMask] == true)
                    {
                        Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_MobileBB");
                        Status.FontSize = 12;

                    }
                }
                else
                {
                    Status.Text = Status.Text + LocRM.GetString("IDS_QSUI_None");
                }
            }
            else
            {
                BadStatus("GetSwitchStatus ", false);
            }
        }
        /// <summary>
        /// Clears the status only when ClearStatus is true. With false the existing text stays, so
        /// later appends follow it.
        /// </summary>
        public void BadStatus(string MyText, bool ClearStatus)
        {
            if (ClearStatus == true)
            {
                Status.Text = "";
            }
        }


        public void SetButtons()
        {
            // NumButton counts the filled slots in the current section, so a missing feature
            // shifts later features left. For example, with no location profiler, the LLP service
            // running, and WiFiLocRadioCtrl present without WifiCatcher_Support, column 0 gets LLP
            // and column 1 gets RadioControl.
            int NumSection = NetSection; //NetSection = 0, DisplaySection = 1, SystemSection = 2;
            int NumButton = 0;
            // Both registry entries must be present unless ShowAllOptions is set. The names used
            // are then removed from g_RegListFound.
            if ((g_RegListFound.Contains("LocationProfiler") == true && g_RegListFound.Contains("LocationProfiler_Support") == true) || ShowAllOptions == true)   //LP
            {
                ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_LP");
                AppList[NumSection, NumButton] = ThisPath + "LocProfiler.exe";
                DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_LP_Description");
                g_RegListFound.Remove("LocationProfiler");
                g_RegListFound.Remove("LocationProfiler_Support");
                NumButton++;
            }
            // Shown only when GetLLPInstalled finds the service running, or when ShowAllOptions is
            // set.
            if (GetLLPInstalled() == true || ShowAllOptions == true)     //LLP
            {
                ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_LLP");
                AppList[NumSection, NumButton] = ThisPath + "NicConfigSvcDlg.exe";
                DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_LLP_Description");
                NumButton++;
            }
            // Offers exactly one of two Wi-Fi buttons, and both start wifilocator.exe. The Wi-Fi
            // catcher variant wins when its support entry exists. Under "all" without that entry,
            // the radio control variant is chosen.
            if (g_RegListFound.Contains("WiFiLocRadioCtrl") == true || ShowAllOptions == true)  //Wi-Fi or RadioControl
            {
                if (g_RegListFound.Contains("WifiCatcher_Support") == true)    //has Wi-F-Catcher - show that option first, only once
                {
                    ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_WifiRadioControl");
                    AppList[NumSection, NumButton] = ThisPath + "wifilocator.exe";
                    DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_WifiCatcher_Description");
                    g_RegListFound.Remove("WifiCatcher_Support");
                    NumButton++;
                }
                else           //no Wi-Fi Catcher
                {
                    ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_RadioControl");
                    AppList[NumSection, NumButton] = ThisPath + "wifilocator.exe";
                    DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_RadioControl_Description");
                    g_RegListFound.Remove("WiFiLocRadioCtrl");
                    NumButton++;
                }
            }


            // Moves on to the display section and starts again at column 0.
            NumButton = 0;
            NumSection++;

            if ((g_RegListFound.Contains("PanelBrightness_Support") == true && g_RegListFound.Contains("PanelBrightness") == true) || ShowAllOptions == true)   //Brightness
            {
                ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Brightness");
                AppList[NumSection, NumButton] = ThisPath + "Brightness.exe";
                DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Brightness_Description");
                NumButton++;
            }
            // Hotkeys is always added, so the display section never ends up empty.
            ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Hotkeys");
            AppList[NumSection, NumButton] = ThisPath + "Hotkeys.exe";
            DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Hotkeys_Description");
            NumButton++;
            NumButton = 0;
            NumSection++;

            if (g_RegListFound.Contains("gaming") == true || ShowAllOptions == true)  //gaming
            {
                ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Gaming");
                AppList[NumSection, NumButton] = ThisPath + "Gaming.exe";
                DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Gaming_Description");
                NumButton++;
            }
            if (g_RegListFound.Contains("button") == true || ShowAllOptions == true)
            {
                ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Button");
                AppList[NumSection, NumButton] = ThisPath + "Button.exe";
                DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Button_Description");
                NumButton++;
            }
            // System Information is always added. Its bare file name lets Process.Start find
            // MSInfo32.exe through the normal search path.
            ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_System_Information");
            AppList[NumSection, NumButton] = "MSInfo32.exe";
            DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_System_Information_Description");
            NumButton++;
            string ThisPathSetup = ThisPath + "TabUI.exe";
            // The tablet button depends on the file existing next to this program, not on the
            // registry. With gaming and button also present, it lands in column 3.
            if (System.IO.File.Exists(ThisPathSetup) == true)     //if it exists, show it
            {
                ButtonList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Tablet");
                AppList[NumSection, NumButton] = ThisPathSetup;
                DescList[NumSection, NumButton] = LocRM.GetString("IDS_QSUI_Tablet_Description");
                NumButton++;
            }
        }

        //EVENT HANDLERS
        //MOUSE
        private void OnMouseEnter(object sender, RoutedEventArgs e)
        {
            // These bindings set no Source, so they resolve their XPath against the inherited data
            // context, which is the selected Category node. The Link text length check skips links
            // that have no feature name.
            Binding descBinding = new Binding();
            Binding statusBinding = new Binding();
            int CatNumber = MasterList.SelectedIndex;


            if (sender.Equals(Feature1_CC) && Link1.Text.Length > 1)
            {
                descBinding.XPath = "Desc1";
                Description.SetBinding(TextBlock.TextProperty, descBinding);
                statusBinding.XPath = "Status1";
                Status.SetBinding(TextBlock.TextProperty, statusBinding);
                if (StatusOkToCall == true)             //only allow one instance of function call at a time, since it can cause a hang
                {
                    SetStatus(Link1.Text);
                }
                // Moves the marker dot beside the hovered feature, then applies the glow to it.
                MoveDot(Feature1_CC);
                SetGlowGold(1);
            }
            else if (sender.Equals(Feature2_CC) && Link2.Text.Length > 1)
            {
                descBinding.XPath = "Desc2";
                Description.SetBinding(TextBlock.TextProperty, descBinding);
                statusBinding.XPath = "Status2";
                Status.SetBinding(TextBlock.TextProperty, statusBinding);

                if (StatusOkToCall == true)             //only allow one instance of function call at a time, since it can cause a hang
                {
                    SetStatus(Link2.Text);
                }
                MoveDot(Feature2_CC);
                SetGlowGold(2);
            }
            else if (sender.Equals(Feature3_CC) && Link3.Text.Length > 1)
            {
                descBinding.XPath = "Desc3";
                Description.SetBinding(TextBlock.TextProperty, descBinding);
                statusBinding.XPath = "Status3";
                Status.SetBinding(TextBlock.TextProperty, statusBinding);

                if (StatusOkToCall == true)             //only allow one instance of function call at a time, since it can cause a hang
                {
                    SetStatus(Link3.Text);
                }

                MoveDot(Feature3_CC);
                SetGlowGold(3);
            }


        }

        private void OnMouseLeave(object sender, RoutedEventArgs e)
        {
            // Dims the right side, hides the dot and removes any link glow.
            RightSideFadeOut();
            KCdot.Visibility = Visibility.Hidden;
            SetGlowOff();
        }


        //CLICK
        private void Mystart(string theapp)
        {
            // The LLP tool is started with the "-CONFIG" argument. If it is missing under
            // ThisPath, the path is rebuilt by replacing the Program Files prefix with the
            // PROGRAMW6432 folder. For example, when ThisPath starts with the folder returned for
            // ProgramFiles, only that prefix changes.
            if (theapp == (ThisPath + "NicConfigSvcDlg.exe"))       //LLP, use Profile mode only, no system tray  
            {
                if (System.IO.File.Exists(theapp) == false)
                {
                    string ProgramFiles64bitPath = Environment.GetEnvironmentVariable("PROGRAMW6432");

                    theapp = ThisPath.Replace(s_gProgramFilesPath, ProgramFiles64bitPath) + "NicConfigSvcDlg.exe";

                }
                try
                {
                    System.Diagnostics.Process.Start(theapp, "-CONFIG");
                }
                catch
                { }
            }

            else
            {
                try
                {
                    // Any start failure, such as a missing file, is swallowed.
                    System.Diagnostics.Process.Start(theapp);
                }
                catch { }
            }
        }

        private void OnClickLink1(object sender, RoutedEventArgs e)
        {
            if (Link1.Text.Length > 1)
            {
                // The column is fixed per link, and the row comes from the currently selected
                // category.
                Mystart(AppList[MasterList.SelectedIndex, 0]);
            }
        }

        private void OnClickLink2(object sender, RoutedEventArgs e)
        {
            if (Link2.Text.Length > 1)
            {
                Mystart(AppList[MasterList.SelectedIndex, 1]);
            }
        }

        private void OnClickLink3(object sender, RoutedEventArgs e)
        {
            if (Link3.Text.Length > 1)
            {
                Mystart(AppList[MasterList.SelectedIndex, 2]);
            }
        }


        private void LaunchMC(object sender, RoutedEventArgs e)
        {
            // Starts mblctr.exe with "/open" when the System32 path exists. Otherwise it turns off
            // WOW64 redirection for this thread and tries the same path again, since a 32-bit
            // process may not see the native System32 file. The window closes in both cases.
            string l_FilePath = s_gSystem32Path + "\\mblctr.exe";
            if (System.IO.File.Exists(l_FilePath))
            {
                try
                {
                    ProcessStartInfo l_ProcessInfo = new ProcessStartInfo(l_FilePath, "/open");
                   Process.Start(l_ProcessInfo);
                }
                catch (Exception)
                {

                }
            }
            else
            {
                Wow64DisableWow64FsRedirection(ref RedirectPointer);
                try
                {
                    ProcessStartInfo l_ProcessInfo = new ProcessStartInfo(l_FilePath, "/open");
                    Process.Start(l_ProcessInfo);
                }
                catch (Exception)
                { }
            }

            Close();
        }

        private void Fadeout(object sender, RoutedEventArgs e)
        {
            // Dims the return link on hover-out; Fadein restores full opacity, a heavier weight
            // and white text.
            ReturnToMCrect.Opacity = .5;
            ReturnToMClink.FontWeight = FontWeight.FromOpenTypeWeight(200);
            ReturnToMClink.Foreground = Brushes.Khaki;
        }
        private void Fadein(object sender, RoutedEventArgs e)
        {
            ReturnToMCrect.Opacity = 1;
            ReturnToMClink.FontWeight = FontWeight.FromOpenTypeWeight(500);
            ReturnToMClink.Foreground = Brushes.White;
        }

        //Animations
        private void RightSideFadeIn()
        {

            // Status styling changes only when there is status text; the description is always
            // recolored.
            if (Status.Text.Length > 0)
            {
                Status.Foreground = Brushes.DarkBlue;
                StatusRectangle.Opacity = 1;
            }
            Description.Foreground = Brushes.White;
            
        }
        private void RightSideFadeOut()
        {

            if (Status.Text.Length > 0)
            {
                Status.Foreground = Brushes.Gray;
                StatusRectangle.Opacity = .5;
            }
            Description.Foreground = Brushes.Gray;
            
            // Undoes the font size change that MyGetSwitchStatus may have made.
            Status.FontSize = 16;
        }

        //registry



        public int RegCount()
        {
            // Returns the number of values under the SelectedFeatures key, or 0 when the key does
            // not exist.
            RegistryKey LocalMachineKey = Registry.LocalMachine;
            string KeyPath = "SOFTWARE\\Torritix Computer Corporation\\QuickSet\\SelectedFeatures\\";

            RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath);
            int RealLength = 0;
            if (key != null)
            {
                RealLength = key.ValueCount;

                string[] strValueNames = key.GetValueNames();

                foreach (string strValueName in strValueNames)
                {
                }
                try
                {
                    key.Close();
                    LocalMachineKey.Close();
                }
                catch
                { }

            }
            return RealLength;
        }

        static private int ReadRegistry(string KeyName)
        {

            // A null name counts as "not present".
            if (null == KeyName)
                return 0;


            string KeyPath = "SOFTWARE\\Torritix Computer Corporation\\QuickSet\\SelectedFeatures\\";

            RegistryKey LocalMachineKey = Registry.LocalMachine;
            RegistryKey key = LocalMachineKey.OpenSubKey(KeyPath);

            int setting = 0;
            try
            {
                // Value names are read in upper case. A missing key, a missing value or a
                // non-integer value throws inside the try, and the method then returns 0.
                // BuildRegArray treats only results above 0 as present.
                setting = (int)key.GetValue(KeyName.ToUpper());
            }
            catch
            {
                try
                {
                    LocalMachineKey.Close();
                    key.Close();
                }
                catch
                { }
                return 0;
            }
            key.Close();
            return setting;
        }

        public bool GetLLPInstalled()
        {
            // Scans every installed service and returns true only for a NICCONFIGSVC service
            // (matched after trimming and upper-casing) whose status is Running. A stopped service
            // gives false.
            ServiceController[] services = ServiceController.GetServices();
            int Index = 0;

            while (Index < services.Length)
            {
                string Name = services[Index].ServiceName.Trim().ToUpper();
                if (Name == "NICCONFIGSVC")
                {
                    string Status = services[Index].Status.ToString().Trim().ToUpper();
                    if (Status == "RUNNING")
                    {
                        return true;
                    }
                }
                Index++;
            }
            return false;
        }

        public string GetLangDir()
        {
            // The current UI culture's LCID picks the help subfolder code; any LCID not listed
            // falls back to "ENG".
            switch (CultureInfo.CurrentUICulture.LCID)
            {
                case 1028:
                    return "CHT";

                case 1031:
                    return "GER";

                case 1036:
                    return "FRN";

                case 1040:
                    return "ITA";

                case 1041:
                    return "JPN";

                case 1042:
                    return "KOR";

                case 1046:
                    return "BRP";

                case 2052:
                    return "CHS";

                case 3082:
                    return "SPN";

                default:
                    return "ENG";
            }
        }
    }
}
