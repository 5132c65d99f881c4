/*
 * Drives the recipe screen M004 and the recipe group screen M043 as a user would. Each test opens
 * a screen with its own settings. It queues actions on a FormDriver that fill and save the dialogs
 * opened by the menu handlers it then invokes. It checks the tables through Db and the collected
 * messages through driver.Messages. Buckets sets a known bucket-to-material mapping before a test,
 * and Recipe flattens a recipe into one comparable string. Weights are typed in grams and stored
 * in kilograms, so 500 in a dialog reads back as 0.5.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Tests.FormDriver;

namespace Tests.Formulas
{
    /// <summary>008 M004 配方及参数 and M043 配方分组管理, opened as the start opens them.</summary>
    [Collection("Services")]
    public class FormulaTests
    {
        /// <summary>
        /// Time of day to the millisecond keeps codes apart from rows left by earlier runs, and the
        /// prefix separates codes made in the same millisecond.
        /// </summary>
        static string Unique(string prefix) { return prefix + DateTime.Now.ToString("HHmmssfff"); }

        /// <summary>The screen of menuCode with some settings of its own (a copy of the program's SystemConfig), shown.</summary>
        static Form Open(string menuCode, params (string key, string value)[] settings)
        {
            Form frm = Screens.Open(menuCode, sc => { foreach (var s in settings) sc[s.key] = s.value; });
            // Show raises Load, so whatever the screen prepares on load is in place before its
            // handlers are invoked.
            frm.Show();
            return frm;
        }

        /// <summary>
        /// Returns an action rather than acting at once, so it can be queued before the click that
        /// opens the dialog.
        /// </summary>
        static Action<Form> AddRecipe(string code, string name = "Recipe")
        {
            return d =>
            {
                Get<TextBox>(d, "txtFormulaCode").Text = code;
                Get<TextBox>(d, "txtFormulaName").Text = name;
                Get<Button>(d, "btnSave").PerformClick();
                // A refused save leaves the dialog open; closing it lets the handler that opened
                // the dialog return.
                if (d.Visible) d.Close();
            };
        }

        static Action<Form> AddEntry(string material, string grams)
        {
            return d =>
            {
                // The material is chosen by its part number as the combo's value, and the weight
                // is typed in grams.
                Get<ComboBox>(d, "cmbMaterialNo").SelectedValue = material;
                Get<TextBox>(d, "txtMaterialWeight").Text = grams;
                Get<Button>(d, "btnSave").PerformClick();
                if (d.Visible) d.Close();
            };
        }

        /// <summary>Entries of a recipe in the database: material=weight(kg)/Speed2/Speed3/Tolerance/DropDiff/Inching, and its total.</summary>
        static string Recipe(string code)
        {
            // Entries are tied to the recipe by its GUID, parameters by its code.
            string guid = (string)Db.Scalar("select [GUID] from t_MFG_Formula where FormulaCode=@p0", code);
            // The left join keeps an entry that has no parameter row; its parameter columns are
            // null and print as empty.
            var rows = Db.Query("select e.MaterialNo, e.MaterialWeight, p.Speed2, p.Speed3, p.Tolerance, p.DropDiff, p.Inching from t_MFG_FormulaEntry e left join t_MFG_FormulaParameter p on p.MaterialNo=e.MaterialNo and p.FormulaCode=@p1 where e.MFormulaGUID=@p0 order by e.MaterialNo", guid, code);
            // Decimals use 0.####, which drops trailing zeros, so a stored 0.5000 prints as 0.5
            // and 0.0020 as 0.002.
            return string.Join(";", rows.Rows.Cast<DataRow>().Select(r => r[0] + "=" + string.Join("/", r.ItemArray.Skip(1).Select(v => v is decimal d ? d.ToString("0.####") : v.ToString()))))
                + " total " + ((decimal)Db.Scalar("select MaterialTotalWeight from t_MFG_Formula where [GUID]=@p0", guid)).ToString("0.####");
        }

        static void Buckets()
        {
            // M001 goes in bucket NO.01, M002 in NO.02, and every other bucket is cleared, so M003
            // has no bucket; the no-bucket import case and the manual-material test both rely on
            // that.
            Db.Exec("update t_BAS_Buckets set PartNo=case BucketNo when 'NO.01' then 'M001' when 'NO.02' then 'M002' else '' end");
        }

        [Fact]
        public void M004_AddsARecipe_GivesItTwoEntries_SavesAWeight_CopiesVerifiesAndImportsOne()
        {
            Buckets();
            string code = Unique("F"), copy = code + "C", imported = code + "I";
            string csv = Path.Combine(Path.GetTempPath(), imported + ".csv");
            // The import file gives weights in kilograms, 0.25 and 0.5, and both lines form one
            // recipe.
            File.WriteAllLines(csv, new[] { "FormulaNo,FormulaName,MaterialCode,MaterialWeight", imported + ",Imported,M001,0.25", imported + ",Imported,M002,0.5" });
            // FormulaNeedVerify Y is set for the verify step further down.
            Form frm = Open("M004", ("FormulaNeedVerify", "Y"));
            using (var driver = new FormDriver())
            {
                // The group is picked before adding, and the new recipe takes it.
                Get<ComboBox>(frm, "cmbFormulaGroup").SelectedValue = "G1";
                driver.Then(AddRecipe(code));
                Invoke(frm, "tsmiAdd_Click");
                Assert.Equal(new object[] { "Recipe", "G1", 1 }, Db.Query("select FormulaName, FormulaGroupNo, MachineCode from t_MFG_Formula where FormulaCode=@p0", code).Rows[0].ItemArray);
                // Adding a recipe also registers its code as a part of class 2.
                Assert.Equal("2", Db.Scalar("select PartClass from t_BAS_Parts where PartNo=@p0", code));

                // The selected row decides which recipe the entries go to.
                SelectRow(frm, "dgvFormula", "FormulaCode", code);
                driver.Then(AddEntry("M001", "500")).Then(AddEntry("M002", "300"));
                Invoke(frm, "tsmiAdd2_Click");
                // The two clicks pair with the two queued AddEntry actions: 500 g and 300 g become
                // 0.5 and 0.3 kg, total 0.8, each with the default parameters
                // 0.05/0.02/0.002/0.001/0.005.
                Invoke(frm, "tsmiAdd2_Click");
                Assert.Equal("M001=0.5/0.05/0.02/0.002/0.001/0.005;M002=0.3/0.05/0.02/0.002/0.001/0.005 total 0.8", Recipe(code));
                var entries = Get<DataTable>(frm, "dtFormulaEntry");
                // The screen's table keeps grams and shows the bucket that Buckets assigned to
                // each material.
                Assert.Equal("M001-树脂 NO.01 500;M002-颜料 NO.02 300", string.Join(";", entries.Rows.Cast<DataRow>().Select(r => r["MaterialNo"] + " " + r["BucketNo"] + " " + ((decimal)r["MaterialWeight"]).ToString("0.#"))));

                // Editing the bound table and saving raises M001 from 500 g to 600 g, so the total
                // becomes 0.6 + 0.3 = 0.9 kg.
                entries.Select("pn='M001'")[0]["MaterialWeight"] = 600m;
                Invoke(frm, "tsmiSave_Click");
                Assert.Equal("M001=0.6/0.05/0.02/0.002/0.001/0.005;M002=0.3/0.05/0.02/0.002/0.001/0.005 total 0.9", Recipe(code));

                SelectRow(frm, "dgvFormula", "FormulaCode", code);
                driver.Then(AddRecipe(copy, "Copy"));
                Invoke(frm, "tsmiCopy_Click");
                // The copy repeats every entry and parameter of the source; only its code and name
                // differ.
                Assert.Equal(Recipe(code), Recipe(copy));
                Assert.Equal("Copy", Db.Scalar("select FormulaName from t_MFG_Formula where FormulaCode=@p0", copy));

                SelectRow(frm, "dgvFormula", "FormulaCode", code);
                Invoke(frm, "tsmiVerify_Click");
                Assert.Equal(true, Db.Scalar("select ReviewState from t_MFG_Formula where FormulaCode=@p0", code));

                Get<ComboBox>(frm, "cmbFormulaGroup").SelectedIndex = 0;
                // The CSV path is handed to the driver before the import handler asks for a file.
                driver.OpenFile(csv);
                Invoke(frm, "tsmiImport_Click");
                // Imported entries get the same default parameters as typed ones, and 0.25 + 0.5
                // gives the total 0.75.
                Assert.Equal("M001=0.25/0.05/0.02/0.002/0.001/0.005;M002=0.5/0.05/0.02/0.002/0.001/0.005 total 0.75", Recipe(imported));
                Assert.Equal(new[] { "1 recipes imported" }, driver.Messages);
                Assert.Contains(imported, Column(frm, "dgvFormula", "FormulaCode"));

                // an imported recipe has the same (empty) version as the others: its code is taken, a copy keeps its parameters
                driver.Then(AddRecipe(imported));
                Invoke(frm, "tsmiAdd_Click");
                Assert.Equal("The recipe number already exists!", driver.Messages.Last());
                SelectRow(frm, "dgvFormula", "FormulaCode", imported);
                driver.Then(AddRecipe(imported + "C", "Copy"));
                Invoke(frm, "tsmiCopy_Click");
                Assert.Equal(Recipe(imported), Recipe(imported + "C"));
            }
            frm.Close();
        }

        [Fact]
        public void M004_RefusesADuplicateEntryOrCode_DeletingARecipeAWorkOrderUses_AndClampsTheSpeeds()
        {
            Buckets();
            string code = Unique("R");
            Form frm = Open("M004");
            try
            {
                using (var driver = new FormDriver())
                {
                    // The same code is queued twice; AddRecipe closes the refused second dialog,
                    // so only one recipe exists.
                    driver.Then(AddRecipe(code)).Then(AddRecipe(code));
                    Invoke(frm, "tsmiAdd_Click");
                    Invoke(frm, "tsmiAdd_Click");
                    SelectRow(frm, "dgvFormula", "FormulaCode", code);
                    // Adding M001 twice makes the second entry fail with the duplicate-part
                    // message.
                    driver.Then(AddEntry("M001", "500")).Then(AddEntry("M001", "200"));
                    Invoke(frm, "tsmiAdd2_Click");
                    Invoke(frm, "tsmiAdd2_Click");
                    Assert.Equal(new[] { "The recipe number already exists!", "The recipe holds a part number twice" }, driver.Messages);
                    Assert.Equal(1, Db.Scalar("select count(*) from t_MFG_Formula where FormulaCode=@p0", code));

                    // speeds in g: Speed3 <= Speed2, Inching <= Speed3, DropDiff <= Inching
                    DataRow e = Get<DataTable>(frm, "dtFormulaEntry").Rows[0];
                    // Out-of-order grams are clamped on save: Speed3 50 drops to Speed2's 40,
                    // Inching 60 to Speed3's 40, DropDiff 70 to Inching's 40, and Tolerance 3
                    // stays, giving 0.04/0.04/0.003/0.04/0.04 in kilograms.
                    e["Speed2"] = 40m; e["Speed3"] = 50m; e["Inching"] = 60m; e["DropDiff"] = 70m; e["Tolerance"] = 3m;
                    Invoke(frm, "tsmiSave_Click");
                    Assert.Equal("M001=0.5/0.04/0.04/0.003/0.04/0.04 total 0.5", Recipe(code));

                    string guid = (string)Db.Scalar("select [GUID] from t_MFG_Formula where FormulaCode=@p0", code);
                    // A work order pointing at the recipe's GUID makes the recipe count as in use.
                    Db.Exec("insert into t_MFG_WorkOrder(WorkOrderNo, FormulaGUID) values (@p0, @p1)", code, guid);
                    SelectRow(frm, "dgvFormula", "FormulaCode", code);
                    Invoke(frm, "tsmiDelete_Click");
                    Assert.Equal("The recipe is used by production data and cannot be deleted!", driver.Messages.Last());
                    Assert.Equal(1, Db.Scalar("select count(*) from t_MFG_Formula where FormulaCode=@p0", code));
                }
                frm.Close();
                // With AllowDeleteFormula Y, the same recipe is deleted after one confirmation
                // message even though the work order still refers to it, and its parameter rows go
                // with it.
                frm = Open("M004", ("AllowDeleteFormula", "Y"));
                using (var driver = new FormDriver())
                {
                    SelectRow(frm, "dgvFormula", "FormulaCode", code);
                    Invoke(frm, "tsmiDelete_Click");
                    Assert.Equal(new[] { "Delete recipe:" + code + "?" }, driver.Messages);
                    Assert.Equal(0, Db.Scalar("select count(*) from t_MFG_Formula where FormulaCode=@p0", code));
                    Assert.Equal(0, Db.Scalar("select count(*) from t_MFG_FormulaParameter where FormulaCode=@p0", code));
                }
            }
            finally
            {
                // The finally block closes whichever form frm holds last and removes the work
                // order row even if an assertion failed.
                frm.Close();
                Db.Exec("delete from t_MFG_WorkOrder where WorkOrderNo=@p0", code);
            }
        }

        [Fact]
        public void M004_ImportRefusesAFileWithItsErrorCode_AndImportsNothingOfThatRecipe()
        {
            Buckets();
            string c = Unique("E");
            // A recipe with code c1 exists beforehand, so the first case hits the existing-code
            // check.
            Db.Exec("insert into t_MFG_Formula([GUID], FormulaCode, FormulaName) values (@p0, @p1, 'exists')", Guid.NewGuid().ToString("N"), c + "1");
            // Each case holds the recipe code, the material and weight of the file's second line,
            // the OnLineManualScaleType setting, and the single expected message prefixed by the
            // bracketed code.
            var cases = new[]
            {
                (c + "1", "M001", "0.5", "0", "[" + c + "1]The recipe number already exists!"),
                (c + "2", "M001", "0.5", "0", "[" + c + "2]The recipe holds a part number twice"),
                (c + "3", "M003", "0.5", "0", "[" + c + "3]A recipe line has no bucket number"),
                (c + "4", "M002", "abc", "0", "[" + c + "4]The recipe weight is not a number"),
                ("-" + c, "M002", "0.5", "0", "[-" + c + "]A recipe number holds only letters, digits, '-' and '_', and starts with a letter or digit"),
                (c + "6", "NOSUCH", "0.5", "1", "[" + c + "6]A recipe line names a material that does not exist"),
            };
            foreach (var k in cases)
            {
                string csv = Path.Combine(Path.GetTempPath(), k.Item1 + ".csv");
                // The first line is always M001 at 0.1, so a second M001 makes the duplicate case.
                File.WriteAllLines(csv, new[] { "FormulaNo,FormulaName,MaterialCode,MaterialWeight", k.Item1 + ",x,M001,0.1", k.Item1 + ",x," + k.Item2 + "," + k.Item3 });
                // Only the last case sets OnLineManualScaleType to 1, and that is the case that
                // reports an unknown material.
                Form frm = Open("M004", ("OnLineManualScaleType", k.Item4));
                using (var driver = new FormDriver())
                {
                    driver.OpenFile(csv);
                    Invoke(frm, "tsmiImport_Click");
                    Assert.Equal(new[] { k.Item5 }, driver.Messages);
                }
                frm.Close();
                // The file's valid first line is not imported either; afterwards only the c1
                // recipe inserted beforehand exists.
                Assert.Equal(k.Item1 == c + "1" ? 1 : 0, Db.Scalar("select count(*) from t_MFG_Formula where FormulaCode=@p0", k.Item1));
            }
        }

        [Fact]
        public void M004_AddsAManualMaterialWithTheManualScalesParameters()
        {
            Buckets();
            string code = Unique("H");
            // OnLineManualScaleType 1 is set for the manual-material command used below.
            Form frm = Open("M004", ("OnLineManualScaleType", "1"));
            using (var driver = new FormDriver())
            {
                driver.Then(AddRecipe(code));
                Invoke(frm, "tsmiAdd_Click");
                SelectRow(frm, "dgvFormula", "FormulaCode", code);
                List<string> offered = null;
                driver.Then(d =>
                {
                    // The offered materials are read from the dialog's combo before the entry is
                    // added.
                    offered = ((DataTable)Get<ComboBox>(d, "cmbMaterialNo").DataSource).Rows.Cast<DataRow>().Select(r => r["PartNo"].ToString()).ToList();
                    AddEntry("M003", "50")(d);
                });
                Invoke(frm, "tsmiAddManualMaterial_Click");
                Assert.Empty(driver.Messages);
                // After Buckets, M003 has no bucket and M001 has one; the manual list offers only
                // the first.
                Assert.Contains("M003", offered);
                Assert.DoesNotContain("M001", offered);
            }
            frm.Close();
            // 50 g becomes 0.05 kg with Tolerance 0.005 and the other parameters 0.
            Assert.Equal("M003=0.05/0/0/0.005/0/0 total 0.05", Recipe(code));
        }

        [Fact]
        public void M043_ListsAndAddsGroups_RefusesDeletingOneARecipeIsIn_AndMovesARecipeToAnother()
        {
            // The different prefixes keep the two codes apart even when made in the same
            // millisecond.
            string g = Unique("G"), code = Unique("P");
            Form frm = Open("M043");
            try
            {
                using (var driver = new FormDriver())
                {
                    // The grid is read anew on each call, so the list reflects adds and deletes.
                    Func<List<string>> groups = () => Column(frm, "dgvFormulaGroup", "GroupNo");
                    Assert.Contains("G1", groups());
                    // The first dialog saves the new group; the second repeats its number, is
                    // refused, and is closed here.
                    driver.Then(d =>
                    {
                        Get<TextBox>(d, "txtGroupNo").Text = g;
                        Get<Button>(d, "btnSave").PerformClick();
                    }).Then(d =>
                    {
                        Get<TextBox>(d, "txtGroupNo").Text = g;
                        Get<Button>(d, "btnSave").PerformClick();
                        d.Close();
                    });
                    Invoke(frm, "tsmiAdd_Click");
                    Invoke(frm, "tsmiAdd_Click");
                    Assert.Contains(g, groups());
                    Assert.Equal(new[] { "This Recipe group No. already exists!" }, driver.Messages);

                    // a recipe of G1 moved to the new group through M004's group change
                    Db.Exec("insert into t_MFG_Formula([GUID], FormulaCode, FormulaName, FormulaGroupNo) values (@p0, @p1, 'moved', 'G1')", Guid.NewGuid().ToString("N"), code);
                    Form m004 = Open("M004");
                    SelectRow(m004, "dgvFormula", "FormulaCode", code);
                    driver.Then(d =>
                    {
                        Get<ComboBox>(d, "cmbNFormulaGroup").SelectedValue = g;
                        Get<Button>(d, "btnSave").PerformClick();
                    });
                    Invoke(m004, "tsmiChangeGroup_Click");
                    m004.Close();
                    Assert.Equal(g, Db.Scalar("select FormulaGroupNo from t_MFG_Formula where FormulaCode=@p0", code));

                    Action<string> delete = no =>
                    {
                        SelectRow(frm, "dgvFormulaGroup", "GroupNo", no);
                        Invoke(frm, "tsmiDelete_Click");
                    };
                    delete(g);
                    Assert.Equal("The recipe group has recipes and cannot be deleted!", driver.Messages.Last());
                    Assert.Contains(g, groups());
                    // Removing the recipe empties the group, so the second delete removes it from
                    // both the grid and the table.
                    Db.Exec("delete from t_MFG_Formula where FormulaCode=@p0", code);
                    delete(g);
                    Assert.DoesNotContain(g, groups());
                    Assert.Equal(0, Db.Scalar("select count(*) from t_SYS_FormulaGroup where GroupNo=@p0", g));
                }
            }
            finally { frm.Close(); }
        }
    }
}
