/*
 * Checks how CSLocalization reads a translation table for the host's language and applies it.
 * Tests set the language in the host settings, load either the shipped table or a small table
 * written beside the plug-in assembly, and read texts with GetText or translate a form with
 * Localize. Each test puts the language back to ENGLISH in finally, because the settings are
 * shared by every later test in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using pelnovel;
using Tekla.Structures.Model.Operations;
using Tekla.Structures.Model.UI;
using Xunit;
using HostSettings = Tekla.Structures.Datatype.Settings;

namespace GarraVio.Tests
{
    public class LocalizationTests
    {
        // The table markers are the ids the string look-up answers: 19782 starts a block, 19798
        // marks a translation line, 19779 ends the block.
        const string Table =
            "a19782\nENGLISH=19798\"first\"\nDUTCH=19798\"eerste\"\n19779\n" +
            "a19782\nDUTCH=19798\"second\"\n19779\n" +
            "b19782\nENGLISH=19798\"only english\"\n19779\n" +
            "%title19782\nDUTCH=19798\"Titel\"\n19779\n";

        /// <summary>
        /// Resolves a file name against the folder of the assembly that defines CSLocalization.
        /// </summary>
        static string Beside(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(CSLocalization).Assembly.Location), name);
        }

        // Builds the localization with the language set, for a table file written beside the
        // plug-in's assembly, where CSLocalization looks for it.
        static CSLocalization Load(string language, string table)
        {
            // Set first, so the localization built below sees this language.
            HostSettings.Values["TeklaStructuresLanguage"] = language;
            string name = Path.GetRandomFileName();
            File.WriteAllText(Beside(name), table);
            // The file is deleted in finally as soon as the constructor returns, so the texts the
            // tests read afterwards must already have been loaded by it.
            try { return new CSLocalization(name); }
            finally { File.Delete(Beside(name)); }
        }

        [Fact]
        public void DialogAndPromptAreTranslatedFromTheShippedTable()
        {
            try
            {
                // With DUTCH set, constructing the form already translates finishLabel, and
                // DefineInput prompts in Dutch; a key absent from the shipped table returns the
                // default passed in.
                HostSettings.Values["TeklaStructuresLanguage"] = "DUTCH";
                using (GarraVioForm form = new GarraVioForm())
                    Assert.Equal("attribuutbestanden", form.Controls.Find("finishLabel", true)[0].Text);
                Picker.Answers.Clear();
                new global::GarraVio.GarraVio(Host.Program.Fill(new Dictionary<string, object>())).DefineInput();
                Assert.Equal("Selecteer de wand en daarna de vloer.", Operation.LastPrompt);
                Assert.Equal("english", new CSLocalization(Constants.LocalizationTable).GetText("noSuchKey", "english"));
            }
            finally { HostSettings.Values["TeklaStructuresLanguage"] = "ENGLISH"; }
        }

        [Fact]
        public void FirstBlockOfAnIdWinsAndAMissingLanguageFallsBack()
        {
            try
            {
                // Id a has two blocks and the first one's DUTCH line wins, giving eerste rather
                // than second; id b has no DUTCH line, so the given default comes back, while
                // under ENGLISH the same table yields its line.
                CSLocalization dutch = Load("DUTCH", Table);
                Assert.Equal("eerste", dutch.GetText("a"));
                Assert.Equal("english", dutch.GetText("b", "english"));
                Assert.Equal("only english", Load("ENGLISH", Table).GetText("b"));
            }
            finally { HostSettings.Values["TeklaStructuresLanguage"] = "ENGLISH"; }
        }

        [Fact]
        public void LocalizeTranslatesOnlyPercentTexts()
        {
            try
            {
                Form form = new Form();
                Label marked = new Label { Text = "%title" }, plain = new Label { Text = "a" };
                plain.ContextMenu = new ContextMenu(new[] { new MenuItem("%title") });
                form.Controls.AddRange(new Control[] { marked, plain });
                // Only a text marked with % is looked up: the marked label becomes Titel and the
                // plain one keeps a, while the plain label's marked context menu item is
                // translated too, so Localize reaches context menus as well as controls.
                Load("DUTCH", Table).Localize(form);
                Assert.Equal("Titel", marked.Text);
                Assert.Equal("a", plain.Text);
                Assert.Equal("Titel", plain.ContextMenu.MenuItems[0].Text);
            }
            finally { HostSettings.Values["TeklaStructuresLanguage"] = "ENGLISH"; }
        }
    }
}
