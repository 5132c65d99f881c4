/*
 * Picks an image resource from the application's resources, using a bool value and an
 * ImageTypeEnum passed as the converter parameter. Most image kinds have one resource key for true
 * and another for false. The lookup uses TryFindResource, so a missing key yields null instead of
 * an error. Default, ControlLevelShow, a null value, a missing parameter and any failure all yield
 * null, and Title ignores the bool.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media.Imaging;

namespace CommonControl.UserClass
{
    public class BoolConvertImage : IValueConverter
    {

        /// <summary> bool 转 Image
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>        
        /// <param name="parameter">
        /// ImageTypeEnum.BarrelType//'Helix pulley
        /// ImageTypeEnum.TankLock     //'Unlock lock
        /// ImageTypeEnum.WoBatchScaleAlarm      //'MeterRed Meter
        /// ImageTypeEnum.ControlLevelShow       //'Control level display
        /// ImageTypeEnum.AM   //'AUTO MANUAL
        /// ImageTypeEnum.FeedMode //'Feed mode
        /// ImageTypeEnum.Platform  //'Platform Up Down
        /// ImageTypeEnum.Arrow   //'Arrow9g
        /// </param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter != null && !string.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    // The parameter must be a real ImageTypeEnum value, for example one supplied
                    // with x:Static in XAML. A plain string such as "TankLock" passes the blank
                    // check but fails this cast, and the catch returns null.
                    ImageTypeEnum imgEnum = (ImageTypeEnum)parameter;
                    // The enum cast runs before this null check, so an invalid parameter fails
                    // even when the value is null.
                    if (value == null) return null;

                    // A value that is not a boxed bool throws here, and the catch returns null.
                    bool bSwitch = (bool)value;
                    switch (imgEnum)
                    {
                        // Default and ControlLevelShow have no images and return null whatever the
                        // value is.
                        case ImageTypeEnum.Default:
                            return null;
                        case ImageTypeEnum.BarrelType:
                            if (bSwitch)
                            {
                                // TryFindResource searches the application resources and the
                                // system resources, and returns null instead of throwing when the
                                // key is absent. A misspelt key therefore shows no image.
                                return Application.Current.TryFindResource("Helix");
                            }
                            return Application.Current.TryFindResource("pulley");
                        case ImageTypeEnum.TankLock:
                            // Example: true for TankLock gives the "Unlock" resource, and false
                            // gives "_lock".
                            if (bSwitch)
                            {
                                return Application.Current.TryFindResource("Unlock");
                            }
                            return Application.Current.TryFindResource("_lock");
                        case ImageTypeEnum.WoBatchScaleAlarm:
                            if (bSwitch)
                            {
                                return Application.Current.TryFindResource("MeterRed");
                            }
                            return Application.Current.TryFindResource("Meter");
                        case ImageTypeEnum.ControlLevelShow:
                            return null;
                        case ImageTypeEnum.AM:
                            if (bSwitch)
                            {
                                return Application.Current.TryFindResource("AUTO");
                            }
                            return Application.Current.TryFindResource("MANUAL");
                        case ImageTypeEnum.FeedMode:
                            if (bSwitch)
                            {
                                return Application.Current.TryFindResource("TankForManualMode");
                            }
                            return Application.Current.TryFindResource("TankScrewForManualMode");
                        case ImageTypeEnum.Platform:
                            if (bSwitch)
                            {
                                return Application.Current.TryFindResource("PlatUp");
                            }
                            return Application.Current.TryFindResource("PlatDown");
                        case ImageTypeEnum.Arrow:
                            if(bSwitch)
                            {
                                return Application.Current.TryFindResource("Arrow9g");
                            }
                            return Application.Current.TryFindResource("Arrow9w");
                        case ImageTypeEnum.Title:
                                // Title returns the "TitleCHS" resource whatever the bool is. If a
                                // resource of another type sits under that key, the cast throws
                                // and the catch returns null.
                                BitmapImage image = (BitmapImage)Application.Current.TryFindResource("TitleCHS");
                                return image;
                        default :
                            return null;
                    }                    
                }
                // Reached only when the parameter is null or blank.
                return null;
            }
            catch (Exception)
            {
                return null;              
            }            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
