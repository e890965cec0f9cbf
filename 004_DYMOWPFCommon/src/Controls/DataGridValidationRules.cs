/*
 * Two WPF validation rules for data-grid editing. RowInfoValidationRule validates a whole row: it
 * looks up the RhinoDataGrid in the main window and keeps that grid's ListOfInvalidRows in step
 * with the result. Rows that are not being re-checked take their result from that list.
 * CellDataInfoValidationRule validates a single cell: it asks the bound item's IDataErrorInfo
 * indexer for the bound column's error.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.WPFCommon.HelperClasses;
using DYMO.WPFCommon.Helpers;

namespace DYMO.WPFCommon.Controls
{
    public class RowInfoValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var validate = ValidationResult.ValidResult;
            // The value is the row's BindingGroup, and its first item is taken as the DataRowView
            // being validated.
            var data = ((value as BindingGroup).Items[0]) as DataRowView;

            // The grid is found by searching the main window's visual tree, so every row
            // validation shares the one invalid-row list held by the first RhinoDataGrid found
            // there.
            var rhinoDataGrid = VisualTreeHelpers.FindVisualChild<RhinoDataGrid>(Application.Current.MainWindow);

            var checkData = false;
            if (rhinoDataGrid.ListOfInvalidRows == null)
            {
                // The list is created on first use, so the Contains, Add and Remove calls below
                // can run without null checks.
                rhinoDataGrid.ListOfInvalidRows = new List<DataRow>();
            }

            if (data != null)
            {

                // Cells are re-checked only when the grid has no current item or the row is in
                // edit. Otherwise the earlier result stored in ListOfInvalidRows is reused.
                if (rhinoDataGrid.CurrentItem == null || data.IsEdit)
                    {
                    // Just to force getting the row so it is realized
                    var x = DataGridHelper.GetRow(rhinoDataGrid, data.Row.Table.Rows.IndexOf(data.Row));

                    // Each column value is turned into a string and passed to the shared
                    // ValidationHandler. The first rejected value fails the row and stops the
                    // scan.
                    for (var i = 0; i < data.Row.ItemArray.Count(); i++)
                    {
                        var str = data.Row.ItemArray[i].ToString();
                        if (!LabelEditFrameMediator.Instance.ValidationHandler(str))
                        {
                            validate = new ValidationResult(false, "error.");
                            checkData = true;
                            break;
                        }
                    }

                    // The row is added to or removed from the list so that it holds each invalid
                    // row once, and a row that becomes valid leaves it.
                    if (checkData && !rhinoDataGrid.ListOfInvalidRows.Contains(data.Row))
                    {
                        rhinoDataGrid.ListOfInvalidRows.Add(data.Row);
                    }
                    else if (!checkData && rhinoDataGrid.ListOfInvalidRows.Contains(data.Row))
                    {
                        rhinoDataGrid.ListOfInvalidRows.Remove(data.Row);
                    }
                }

                // Just need to check to see if this item is in the list of rows with invalid data.  If it is, they it is still invalid
                //  otherwise the new data will make it invalid.
                else if (rhinoDataGrid.ListOfInvalidRows.Contains(data.Row))
                {
                    // The row is not being edited but was found invalid earlier, so it stays
                    // invalid.
                    validate = new ValidationResult(false, "error.");
                }
            }

            return validate;
        }
    }

    public class CellDataInfoValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            VisualTreeHelpers.FindVisualChild<RhinoDataGrid>(Application.Current.MainWindow);

            var valueBinding = value as BindingExpression;
            var data = valueBinding.DataItem as IDataErrorInfo;
        
            // Bracket characters are stripped from the binding path to get the indexer key, for
            // example "[Name]" becomes "Name".
            var property = valueBinding.ParentBinding.Path.Path.Replace("[", "").Replace("]", "").Trim();
            string error = data[property];

            // An error only fails the cell when it is longer than 10 characters. For example "Too
            // long." has 9 characters, so the cell still counts as valid.
            if (error != null && error.Length > 10)
            {
                return new ValidationResult(false, error);
            }

            return ValidationResult.ValidResult;
        }
    }
}
