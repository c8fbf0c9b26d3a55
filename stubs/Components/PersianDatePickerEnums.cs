// Stand-in for the option enums of Blazor.PersianDatePicker (the package is not served here).
namespace Blazor.PersianDatePicker;

public enum Align { Right }
public enum Calendar { DualModePersian }
public enum DigitType { English }
public enum DateFormat { yyyy_slash_MM_slash_dd }
public enum PickerTheme { DarkBlue }
