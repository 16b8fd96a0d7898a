using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;

using Tekla.Structures;
using Tekla.Structures.Model;
using Dialog = Tekla.Structures.Dialog;
using UIcontrols = Tekla.Structures.Dialog.UIControls;

namespace pelnovel
{
  #region CSLocalization class

  /// <summary>
  /// A tool for localizing UI.
  /// Users interface language: the value of TeklaStructuresLanguage setting; US - otherwise.
  /// Dictionary files: the given file, CS_Common_strings.ail and DotNetDialogStrings.ail, from the assembly folder or the language folder; from XS_SYSTEM - otherwise.
  /// </summary>
  public class CSLocalization
  {
    /// <summary>
    /// User-defined interface texts.
    /// </summary>
    private TranslationTable dictUser = null;

    /// <summary>
    /// Texts from the default dictionary.
    /// </summary>
    private TranslationTable dictDefault = null;

    /// <summary>
    /// Texts from DotNetDialogStrings.ail.
    /// </summary>
    private TranslationTable dictDotNet = null;

    /// <summary>
    /// Localization files.
    /// </summary>
    private FileInfo fileDotNetDict, fileDefaultDict;

    /// <summary>
    /// Dialog language.
    /// </summary>
    private string language;

    /// <summary>
    /// The collection of localization methods for specified control types.
    /// </summary>
    private readonly Dictionary<Type, LocalizeHandler> methods;

    /// <summary>
    /// The file with the user-defined dictionary.
    /// </summary>
    private FileInfo fileUserDict;

    /// <summary>
    /// The language folder.
    /// </summary>
    private string languageFolder;

    /// <summary>
    /// The system folder.
    /// </summary>
    private string systemFolder;

    //-----------------------------------------------

    // Localization files prefix
    private const string prefix = "albl_";

    // Localization files
    private const string CSCommonFile = "CS_Common_strings.ail",
                    DotNetFile = "DotNetDialogStrings.ail",
                    TemplatesFile = "DotAppsStrings";

    #region Default localization methods

    private delegate void LocalizeHandler(CSLocalization localizer, object control);

    private class ControlTranslators
    {
      public static void LocalizeDataGrid(CSLocalization localizer, object control)
      {
        // Control (DataGridView or its consumer) object
        Control c = control as Control;

        if (c == null)
          return;

        if (c is DataGridView)
        {
          // The DataGridView object
          DataGridView dgv = (DataGridView)c;

          // Localize the elements of ComboBox column
          PropertyLocalizer comboItems = new PropertyLocalizer("Items");
          // Localize the header text of ComboBox and Button columns
          PropertyLocalizer columnHeaderText = new PropertyLocalizer("HeaderText");

          // Items and HeaderText are localized through reflection on each column; columns without
          // the property are skipped by Apply.
          for (int c1 = 0; c1 < dgv.Columns.Count; c1++)
          {
            comboItems.Apply(localizer, dgv.Columns[c1]);
            columnHeaderText.Apply(localizer, dgv.Columns[c1]);
          }
        }

        // This cast runs even when the control is not a DataGridView, so such a call throws
        // InvalidCastException instead of returning.
        foreach (object o in ((DataGridView)control).Columns)
        {
          // ComboBox column
          if (o is DataGridViewComboBoxColumn)
          {
            DataGridViewComboBoxColumn column = (DataGridViewComboBoxColumn)o;
            for (int i = 0; i < column.Items.Count; i++)
            {
              // Non-string items become null through "as" and come back unchanged from
              // GetYetLocalizedText.
              string itemText = localizer.GetYetLocalizedText(column.Items[i] as string);

              if (itemText != null)
                column.Items[i] = itemText;
            }
          }

          // Button column
          else
          {
            if (o is DataGridViewButtonColumn)
            {
              DataGridViewButtonColumn column = (DataGridViewButtonColumn)o;

              string text = localizer.GetYetLocalizedText(column.Text);
              if (text != null)
                column.Text = text;
            }
          }
        }
      }

      public static void LocalizeImageListComboBox(CSLocalization localizer, object control)
      {
        // Control object
        Control c = control as Control;

        if (c == null)
          return;

        // Check if control is an ImageListComboBox -

        bool isImageListComboBox = c is UIcontrols.ImageListComboBox;

        if (!isImageListComboBox)
          return;
        // -

        // Text of ToolTip Text after localization
        string text = null;

        try
        {
          UIcontrols.ImageListComboBox comboBox = (UIcontrols.ImageListComboBox)c;
          text = localizer.GetYetLocalizedText(comboBox.ToolTipText);

          if (text != null)
            comboBox.ToolTipText = text;
        }
        // The exception is ignored
        catch (Exception)
        { }
      }

      public static void LocalizeListControls(CSLocalization localizer, object control)
      {
        //! Contrary to CheckedListBox, the treeview node collection needs a special treatment

        // ComboBox item localization
        string text;

        // CheckedListBox, ComboBox and ListBox
        if (control is ComboBox)
        {
          ComboBox c = (ComboBox)control;
          for (int i = 0; i < c.Items.Count; i++)
          {
            // The warning message is not shown in the following string
            // because this exception is not too important
            try
            {
              if (c.Items[i] is string)
              {
                text = localizer.GetYetLocalizedText(c.Items[i].ToString());

                if (text != null)
                  c.Items[i] = text;
              }
            }
            catch
            { }
          }
        }

        else
        {
          if (control is ListBox)
          {
            ListBox c = (ListBox)control;
            for (int i = 0; i < c.Items.Count; i++)
            {
              // The warning message is not shown in the following string
              // because this exception is not too important
              try
              {
                if (c.Items[i] is string)
                {
                  text = localizer.GetYetLocalizedText(c.Items[i].ToString());

                  if (text != null)
                    c.Items[i] = text;
                }
              }
              catch
              { }
            }
          }

          // ListView column localization
          else
          {
            if (control is ListView)
            {
              ListView c = (ListView)control;

              foreach (object obj in c.Columns)
              {
                ColumnHeader column = (ColumnHeader)obj;

                // The warning message is not shown in the following string
                // because this exception is not too important
                try
                {
                  // ListView column header localization
                  text = localizer.GetYetLocalizedText(column.Text);

                  if (text != null)
                    column.Text = text;
                }
                catch
                { }
              }
            }
          }
        }

        // TreeView node localization
        if (!(control is TreeView))
          return;

        TreeView tv = (TreeView)control;

        // The warning message is not shown in the following string
        // because this exception is not too important
        try
        {
          ControlTranslators.NodesLocalizer(localizer, control, tv.Nodes);
        }
        // The exception is ignored
        catch
        {
        }
      }

      public static void LocalizeToolStrip(CSLocalization localizer, object control)
      {
        // Get ToolStrip
        ToolStrip toolStrip = control as ToolStrip;

        if (toolStrip == null)
          return;

        // Queue of items
        Queue<ToolStripItem> itemsQueue = new Queue<ToolStripItem>();

        // Enqueue tool strip parent items
        foreach (ToolStripItem toolStripItem in toolStrip.Items)
        {
          itemsQueue.Enqueue(toolStripItem);
        }

        // The dictionary keyword: Text
        PropertyLocalizer text = new PropertyLocalizer("Text");

        // The dictionary keyword: TooltipText
        PropertyLocalizer toolTipText = new PropertyLocalizer("ToolTipText");

        // Do the iterations untill the queue gets empty
        while (itemsQueue.Count > 0)
        {
          // Dequeue the first item of the queue
          ToolStripItem toolsStripItem = itemsQueue.Dequeue();

          // Localize the Text and ToolTipText of ToolStripItem
          toolTipText.Apply(localizer, toolsStripItem);
          text.Apply(localizer, toolsStripItem);

          // ToolStrip item is a COMPOSITE ToolStripDropDownItem (contains children)
          if (toolsStripItem is ToolStripDropDownItem)
          {
            // Children of drop-down items are queued breadth first, so submenus at any depth are
            // localized without recursion.
            foreach (ToolStripItem colItem in ((ToolStripDropDownItem)toolsStripItem).DropDownItems)
            {
              itemsQueue.Enqueue(colItem);
            }
          }
          else
          {
            // ToolStrip item is a COMBOBOX - the items should also be localized

            if (toolsStripItem is ToolStripComboBox)
            {
              ToolStripComboBox comboBox = (ToolStripComboBox)toolsStripItem;

              // Localize the ComboBox items
              for (int i = 0; i < comboBox.Items.Count; ++i)
              {
                // The warning message is not shown in the following string
                // because this exception is not too important
                try
                {
                  string itemText = localizer.GetYetLocalizedText(comboBox.Items[i] as string);

                  if (itemText != null)
                    comboBox.Items[i] = itemText;
                }
                // The exception is ignored
                catch
                { }
              }
            }
          }
        }
      }

      // Localize the nodes in the collection
      private static void NodesLocalizer(CSLocalization localizer, object control, TreeNodeCollection nodes)
      {
        foreach (TreeNode node in nodes)
        {
          // Child nodes are translated before their parent, depth first through the whole tree.
          NodesLocalizer(localizer, control, node.Nodes);

          // Localize the Text property
          string str = localizer.GetYetLocalizedText(node.Text);

          if (str != null)
            node.Text = str;

          // Localize the tool tips
          str = localizer.GetYetLocalizedText(node.ToolTipText);

          if (str != null)
            node.ToolTipText = str;
        }
      }

      public class PropertyLocalizer
      {
        public PropertyLocalizer(string propertyName)
        {
          if (propertyName == null)
            throw new ArgumentNullException("propertyName");

          this.PropertyName = propertyName;
        }

        // Localize the property of the control object
        public void Apply(CSLocalization localizer, object dataObject)
        {
          // Data object Type
          Type dataType = dataObject.GetType();

          // PropertyName Type
          PropertyInfo propInfo = dataType.GetProperty(PropertyName);

          if (propInfo == null)
            return;

          string s = localizer.GetYetLocalizedText(propInfo.GetValue(dataObject, null) as string);

          if (s == null)
            return;

          propInfo.SetValue(dataObject, s, null);
        }

        // The keyword
        private readonly string PropertyName;
      }
    }

    #endregion

    /// <summary>
    /// [CSLocalization constructor]
    /// </summary>
    /// <param name="file"> File name of the assembly's translation table
    /// </param>
    public CSLocalization(string file = "")
    {
      this.systemFolder = string.Empty;
      this.methods = new Dictionary<Type, LocalizeHandler>();

      try
      {
        // A failure here or in reading the setting leaves the language at "US", which turns
        // GetYetLocalizedText into a pass-through.
        Dialog.Dialogs.SetSettings(string.Empty);
        this.language = (string)Tekla.Structures.Datatype.Settings.GetValue("TeklaStructuresLanguage");
      }
      catch
      {
        this.language = "US";
      }

      try
      {
        // A failing folder search is ignored; LoadDictionaries then falls back to empty tables for
        // files it cannot read.
        this.FindDictionaryFiles(file);
      }
      catch
      {
      }

      // Dictionaries and handlers are loaded after the file paths are known, because
      // LoadDictionaries reads the FileInfo fields set by FindDictionaryFiles.
      this.LoadDictionaries();
    }

    /// <summary>
    /// Gets localized text for the element defined
    /// </summary>
    /// <param name="text"> Text or key of the element to localize </param>
    public string GetText(string text)
    {
      // The text returned; the lookups below replace it
      string s = text;

      do
      {
        // An empty text skips every lookup and is returned as it is; a null text reaches the
        // dictionaries and ContainsKey throws.
        if (text == string.Empty)
          break;

        // dictUser is consulted before dictDefault and dictDotNet, so a text found in more than
        // one dictionary takes the user file's translation; a key is used only when its block also
        // holds the current language.
        if (this.dictUser.ContainsKey(text)
          && this.dictUser[text].ContainsKey(this.language))
          s = this.dictUser[text][this.language];
        else
        {
          if (this.dictDefault.ContainsKey(text)
              && this.dictDefault[text].ContainsKey(this.language))
            s = this.dictDefault[text][this.language];
          else
          {
            if (this.dictDotNet.ContainsKey(text)
              && this.dictDotNet[text].ContainsKey(this.language))
              s = this.dictDotNet[text][this.language];
            else
            {
              // The warning message is not shown in the following string
              // because this exception is not too important
              try
              {
                // The host application's localization is the last fallback; if it throws, the key
                // itself is returned unchanged.
                s = Tekla.Structures.Dialog.UIControls.LocalizeForm.Localization.GetText(text);
              }
              catch
              {
                s = text;
              }
            }
          }
        }
      }

      while (false);

      return s;
    }

    /// <summary>
    /// Gets localized text for the element defined
    /// </summary>
    /// <param name="text"> Text or key of the element to localize </param>
    /// <param name="textEnglish"> English text to be returned if no translation is found </param>
    public string GetText(string text, string textEnglish)
    {
      string localizedText = GetText(text);

      // This prefix marks the host's answer for a key it cannot translate, so the caller's English
      // text is returned instead of that message.
      if (localizedText.StartsWith("Can't get translation for"))
        localizedText = textEnglish;

      return localizedText;
    }

    // Localize the control element, its menus and child controls
    public void Localize(Control control)
    {
      // Skip the control if its flag is set
      bool skip = IsControlSkipped(control);

      if (skip)
        return;

      if (control is Form)
      {
        // Form menu localization
        Form form = (Form)control;

        if (form.Menu != null)
          foreach (MenuItem item in form.Menu.MenuItems)
            this.Localize(item);
      }

      // Children are localized before the control itself, and menus and context menus are handled
      // in this order; the control's own handler runs last.
      foreach (Control c in control.Controls)
        this.Localize(c);

      // localize rest of the control
      if (control.ContextMenu != null)
        foreach (MenuItem item in control.ContextMenu.MenuItems)
          this.Localize(item);
      if (control.ContextMenuStrip != null)
        this.LocalizeControl(control.ContextMenuStrip);

      this.LocalizeControl(control);
    }

    /// <summary>
    /// Localizes the menu item and its child items
    /// </summary>
    /// <param name="menuItem"> Menu item to be localized </param>
    public void Localize(MenuItem menuItem)
    {
      while (true)
      {
        foreach (MenuItem childItem in menuItem.MenuItems)
        {
          this.Localize(childItem);
        }
        break;
      }

      // Localize menu item
      this.LocalizeControl(menuItem);
    }

    // Reads the non-public flag property of the control; false when it cannot be read.
    private bool IsControlSkipped(Control control)
    {
      // The property is looked up on Component, non-public; if it does not exist the control is
      // never skipped.
      PropertyInfo getControlEnabled = typeof(Component)
          .GetProperty("Isenabled", BindingFlags.Instance | BindingFlags.NonPublic);

      if (getControlEnabled != null && control != null)
        return (bool)getControlEnabled.GetValue(control, null);

      return false;
    }

    // Finds the value of the option in the lines and expands the %ID% references in it.
    private string FindLine(string optionName, string[] lines)
    {
      // Only the first matching line is used; a later duplicate option is ignored.
      string targetLine = (from s in lines
                           where s.Trim().StartsWith(StringLookup.ata(19945) + optionName)
                           select s).FirstOrDefault<string>();
      string line;
      while (true)
      {
        if (targetLine == default(string))
          break;

        try
        {
          // Get the value of the line
          targetLine = targetLine.Substring(targetLine.IndexOf('=') + 1).Trim();
          // The %ID% began to interpret
          int openIdIndex = targetLine.IndexOf('%');
          // If '%' exists in the string...
          while (openIdIndex >= 0)
          {
            // A lone "%" makes closeIdIndex -1, so Substring throws and the whole value becomes
            // empty.
            int closeIdIndex = targetLine.IndexOf('%', openIdIndex + 1);
            // inner resource for the ID
            string idValue = FindLine(targetLine.Substring(openIdIndex + 1, closeIdIndex - openIdIndex - 1), lines);
            // replace %ID% with its value
            targetLine = targetLine.Replace(targetLine.Substring(openIdIndex, closeIdIndex - openIdIndex + 1), idValue);
            openIdIndex = targetLine.IndexOf('%');
          }
        }
        catch (Exception ex)
        {
          // The line cannot be resolved
          ex.ToString();
          targetLine = null;
        }
        break;
      }

      while (true)
      {
        if (targetLine != default(string))
        {
          line = targetLine;
          break;
        }

        line = string.Empty;
        break;
      }

      return line;
    }

    /// <summary>
    /// Returns the localized text for texts with the localization mark
    /// when the language is not US; otherwise the text itself
    /// </summary>
    /// <param name="text"> The text to localize </param>
    private string GetYetLocalizedText(string text)
    {
      string localizedText = text;

      // Only texts that start with "%" are looked up, and only for a language other than US (in
      // any letter case); every other text, null included, comes back unchanged.
      if ((text != null) && (text.StartsWith("%")) && (this.language != null) &&
          (!StringComparer.OrdinalIgnoreCase.Equals(this.language, "US")))
        localizedText = this.GetText(text);

      return localizedText;
    }

    private void InitializeLocalizationMethods()
    {
      // The types whose Text property is localized
      Type[] types = new Type[]
      {
        typeof(Button),
        typeof(CheckBox),
        typeof(Form),
        typeof(GroupBox),
        typeof(Label),
        typeof(MenuItem),
        typeof(Dialog.UIControls.BindableRadioButton),
        typeof(RadioButton),
        typeof(TextBox),
        typeof(TabPage),
      };

      // Each type gets its own PropertyLocalizer for Text; AddLocalizationMethodForType overwrites
      // any earlier handler of the same type.
      foreach (Type t in types)
        this.AddLocalizationMethodForType(
            new LocalizeHandler(new ControlTranslators.PropertyLocalizer("Text").Apply),
            new Type[] { t });

      // ToolStrip items
      Type[] toolStrips = new Type[]
      {
        typeof(ToolStrip),
        typeof(MenuStrip),
        typeof(ContextMenu),
      };

      foreach (Type t in toolStrips)
        this.AddLocalizationMethodForType(ControlTranslators.LocalizeToolStrip, new Type[] { t });

      Type[] lists = new Type[]
      {
        typeof(CheckedListBox),
        typeof(ComboBox),
        typeof(ListBox),
        typeof(ListControl),
        typeof(ListView),
        typeof(TreeView),
      };
      // ListControl covers other ComboBox and ListBox derivatives, although LocalizeListControls
      // only handles ComboBox, ListBox, ListView and TreeView.
      this.AddLocalizationMethodForType(ControlTranslators.LocalizeListControls, lists);

      // Localization of dataGridViews as special case
      Type[] dataGridViews = new Type[]
      {
        typeof(DataGridView),
      };
      this.AddLocalizationMethodForType(ControlTranslators.LocalizeDataGrid, dataGridViews);

      // Localization of ImageListComboBox tool tip
      Type[] imageListComboBox = new Type[]
      {
        typeof(UIcontrols.ImageListComboBox),
      };
      this.AddLocalizationMethodForType(ControlTranslators.LocalizeImageListComboBox, imageListComboBox);

      // Control containers do not have localizable items
      Type[] nonSpecialControls = new Type[]
      {
        typeof(FlowLayoutPanel),
        typeof(TableLayoutPanel),
        typeof(HScrollBar),
        typeof(VScrollBar),
      };
      // The null handler makes these containers stop the base type walk, so they never fall back
      // to the handler of Control or another base type.
      this.AddLocalizationMethodForType(null, nonSpecialControls);
    }

    //! <summary>
    //!   Load initial localization data
    //! </summary>
    private void LoadDictionaries()
    {
      // The warning message is not shown in the following string
      // because this exception is not too important
      try
      {
        this.dictDefault = new TranslationTable(this.fileDefaultDict);
      }
      catch
      {
        this.dictDefault = new TranslationTable();
      }

      // The warning message is not shown in the following string
      // because this exception is not too important
      try
      {
        this.dictDotNet = new TranslationTable(this.fileDotNetDict);
      }
      catch
      {
        this.dictDotNet = new TranslationTable();
      }

      // The warning message is not shown in the following string
      // because this exception is not too important
      try
      {
        this.dictUser = new TranslationTable(this.fileUserDict);
      }
      catch
      {
        this.dictUser = new TranslationTable();
      }

      // Initialize the localization methods
      try
      {
        this.InitializeLocalizationMethods();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Finds the dictionary files for the given file
    /// </summary>
    /// <param name="file"> File name of the assembly's translation table </param>
    private void FindDictionaryFiles(string file)
    {
      // Read the system and language folders from the advanced options
      string systemOption = "XS_SYSTEM";
      Misc.GetTeklaAdvancedOption(systemOption, ref this.systemFolder);

      string languageOption = "XS_LANGUAGE_FOLDER";
      Misc.GetTeklaAdvancedOption(languageOption, ref this.languageFolder);

      // Read the folders from the application file if the options are not defined
      if (string.IsNullOrWhiteSpace(this.languageFolder) || string.IsNullOrWhiteSpace(this.systemFolder))
      {
        try
        {
          string xmlFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "TeklaUraisuApplication.xml");

          // Read all lines from the XML-file
          string[] fileLines = File.ReadAllLines(xmlFile);

          this.systemFolder = this.FindLine("XS_SYSTEM", fileLines);

          this.languageFolder = this.FindLine("XS_LANGUAGE_FOLDER", fileLines);
        }
        catch
        {
        }
      }

      this.languageFolder = Path.Combine(this.languageFolder, "messages", Path.GetFileNameWithoutExtension(file));

      // The folder of the calling assembly
      StackTrace stackTrace = new StackTrace();

      // Frame 1 is the caller of FindDictionaryFiles, that is the constructor, so this resolves to the
      // assembly that declares that method.
      string directoryPath = Path.GetDirectoryName(stackTrace.GetFrame(1).
          GetMethod().DeclaringType.Assembly.Location);

      this.fileUserDict = new FileInfo(Path.Combine(directoryPath, file));

      // The dictionaries beside the assembly
      if (this.fileUserDict.Exists
          || (Directory.Exists(directoryPath) && string.IsNullOrWhiteSpace(file)))
      {
        this.fileDefaultDict = this.FindDictionaryFile(directoryPath, CSCommonFile);
        this.fileDotNetDict = this.FindDictionaryFile(directoryPath, DotNetFile);
        return;
      }

      // The dictionaries in the language folder
      if (Directory.Exists(this.languageFolder))
      {
        this.fileUserDict = this.FindDictionaryFile(this.languageFolder, file);
        this.fileDefaultDict = this.FindDictionaryFile(this.languageFolder, CSCommonFile);
        this.fileDotNetDict = this.FindDictionaryFile(this.languageFolder, DotNetFile);
        return;
      }

      // The dictionaries in the system folder
      this.fileUserDict = new FileInfo(Path.Combine(this.systemFolder, "messages", file));
      this.fileDefaultDict = new FileInfo(Path.Combine(this.systemFolder, "messages", CSCommonFile));
      this.fileDotNetDict = new FileInfo(Path.Combine(this.systemFolder, "messages", DotNetFile));
    }

    // The file in the folder; from the system folder - otherwise
    private FileInfo FindDictionaryFile(string folder, string fileName)
    {
      // A missing file falls back to systemFolder\messages; the result may still not exist, and
      // TranslationTable then stays empty.
      FileInfo info = new FileInfo(Path.Combine(folder, fileName));

      if (!info.Exists)
        info = new FileInfo(Path.Combine(this.systemFolder, "messages", fileName));

      return info;
    }

    // Localize the object with the method registered for its type or its nearest base type
    private void LocalizeControl(object control)
    {
      Type type = control.GetType();

      // The walk stops before System.Object, so the registered handler of the nearest base type
      // wins; a type registered with a null handler stops the walk and is left untranslated.
      while (type.BaseType != null)
      {
        LocalizeHandler method;

        // A derived class such as CheckedListBox, when not registered itself, reaches the handler
        // of its base ListBox.
        if (this.methods.TryGetValue(type, out method))
        {
          if (method != null)
            method(this, control);
          return;
        }

        type = type.BaseType;
      }
    }

    // Register the localization method for the types
    private void AddLocalizationMethodForType(LocalizeHandler method, params Type[] types)
    {
      foreach (Type t in types)
      {
        if (t != null)
          this.methods[t] = method;
      }
    }

    /// <summary>
    /// Maps a text ID to its translations by language key; the first block of an ID wins and later
    /// duplicates are dropped.
    /// </summary>
    private class TranslationTable : Dictionary<string, Dictionary<string, string>>
    {
      // The ID of the text block
      private readonly Regex idPattern;

      // The language key of the line
      private readonly Regex keyPattern;

      // The text of the line in quotes
      private readonly Regex valuePattern;

      // The dictionary file
      private FileInfo file;

      public TranslationTable(FileInfo file)
        : this()
      {
        this.file = file;

        // A missing file leaves the table empty instead of failing.
        if (this.file.Exists)
          this.Load();
      }

      public TranslationTable()
      {
        this.file = null;
        this.keyPattern = new Regex("[^=]+");
        this.valuePattern = new Regex("(?<=\")(.*)(?=\")");
        // The ID is the leading run of non-digit characters of the block's first line.
        this.idPattern = new Regex("^[^0-9]+");
      }

      // Replace the escaped characters in the text
      private string Unescape(string text)
      {
        return Regex.Replace(text, StringLookup.ata(19818), ExpandToken);
      }

      private string GetId(string line)
      {
        return this.idPattern.Match(line).Groups[0].Value;
      }

      // Read the translations of one text block
      private void ReadTranslations(TextReader reader, ref Dictionary<string, string> translations)
      {
        string line = string.Empty;

        // The loop reads until the block end marker; at end of file ReadLine returns null and
        // Contains throws, which Load swallows with whatever was read so far.
        while (!line.Contains(StringLookup.ata(19779)))
        {
          line = reader.ReadLine();

          if (line.Contains(StringLookup.ata(19798)))
          {
            string key = string.Empty;
            string value = string.Empty;

            try
            {
              Match keyMatch = this.keyPattern.Match(line);
              Match valueMatch = this.valuePattern.Match(line);
              key = keyMatch.Groups[0].Value.Replace(StringLookup.ata(19789), string.Empty);
              // Group 1 is the text between the first and last quote of the line; a line without
              // quotes gives an empty value.
              value = valueMatch.Groups[1].Value;
            }
            catch
            {
              key = string.Empty;
              value = string.Empty;
            }

            // translations.Add throws on a duplicate language key inside one block, which aborts
            // loading of the rest of the file.
            if (key != string.Empty)
              translations.Add(key, this.Unescape(value));
          }
        }
      }

      private void Load()
      {
        try
        {
          using (StreamReader reader = new StreamReader(this.file.FullName))
          {
            // Any exception while reading keeps the blocks read so far and discards the rest.
            this.ReadBlocks(reader);
          }
        }
        catch
        {
        }
      }

      // Read all text blocks of the file
      private void ReadBlocks(StreamReader reader)
      {
        while (!reader.EndOfStream)
        {
          string line = reader.ReadLine();

          if (line != null && line.Contains(StringLookup.ata(19782)))
          {
            string id = this.GetId(line);
            Dictionary<string, string> translations = new Dictionary<string, string>();
            this.ReadTranslations(reader, ref translations);

            if (!this.ContainsKey(id))
              this.Add(id, translations);
          }
        }
      }

      private static string ExpandToken(Match match)
      {
        string token = match.Groups[StringLookup.ata(19762)].Value;

        if (token == StringLookup.ata(19765))
          return StringLookup.ata(19765);
        if (token == StringLookup.ata(19789))
          return StringLookup.ata(19789);
        if (token == StringLookup.ata(19221))
          return StringLookup.ata(19749);
        if (token == StringLookup.ata(19755))
          return StringLookup.ata(19739);
        if (token == StringLookup.ata(19753))
          return StringLookup.ata(19737);
        if (token == StringLookup.ata(19759))
          return StringLookup.ata(19743);
        if (token == StringLookup.ata(19757))
          return StringLookup.ata(19741);
        if (token == StringLookup.ata(19747))
          return StringLookup.ata(19731);
        if (token == StringLookup.ata(19745))
          return StringLookup.ata(19729);
        if (token == StringLookup.ata(19751))
          return StringLookup.ata(19735);

        // An unknown escape token throws, which aborts loading of the whole file.
        throw new InvalidOperationException();
      }
    }
  }
  #endregion
}
