/*
 * Multi-binding converter that totals or checks the auto-measured formula rows whose TankNo is at
 * most Station × Each. It expects the values in order: the FormulaModel list, Station and Each.
 * The parameter must be S, A or BA. Any other parameter, a null parameter, fewer than three values
 * or a failed cast returns null.
 */
using ControllerLib.Business.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace ControllerLib.Business.Convert
{
    /// <summary>
    /// 对List中的委托属性的比较.
    /// </summary>
    public class IListSum : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values.Count() > 2 && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    List<FormulaModel> FormulaModels = (List<FormulaModel>)values[0];
                    int Station = (int)values[1];
                    int Each = (int)values[2];
                    double r = 0;
                    if (FormulaModels != null)
                    {
                        if (parameter.ToString() == "S")
                        {
                            // For example, Station 2 and Each 6 keep rows with TankNo up to 12.
                            // Kept rows with SetValue 0.5 and 1.25 give 500 + 1250 = 1750,
                            // returned as a double.
                            r = FormulaModels.Where(tn => tn.IsAutoMeasuring == true && tn.TankNo <= Station * Each).Select(tn => tn.SetValue * 1000).Sum();
                            return r;
                        }
                        else if (parameter.ToString() == "A")
                        {
                            r = FormulaModels.Where(tn => tn.IsAutoMeasuring == true && tn.TankNo <= Station * Each).Select(tn => tn.ActualValue * 1000).Sum();
                            return r;
                        }
                        else if (parameter.ToString() == "BA")
                        {
                            // BA returns true when any kept row has IsError above zero, and false
                            // otherwise. Unlike S and A, it returns a bool.
                            var q = FormulaModels.Where(tn => tn.IsAutoMeasuring == true && tn.TankNo <= Station * Each && tn.IsError > 0).Select(tn => tn.TankNo).Count();
                            return q > 0 ? true : false;
                        }
                    }

                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
