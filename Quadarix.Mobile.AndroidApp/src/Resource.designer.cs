#pragma warning disable 1591

namespace Quadarix.Mobile.AndroidApp
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		public partial class Array
		{
			// aapt resource value: 0x7f0a0000
			public const int even_or_odd = 2131361792;

			// aapt resource value: 0x7f0a0001
			public const int individual_days = 2131361793;

			// aapt resource value: 0x7f0a0002
			public const int SensorOptions = 2131361794;

			// aapt resource value: 0x7f0a0003
			public const int SensorTypes = 2131361795;

			// aapt resource value: 0x7f0a0004
			public const int ServerZones = 2131361796;

			// aapt resource value: 0x7f0a0005
			public const int settings_array = 2131361797;

			private Array()
			{
			}
		}

		public partial class Color
		{
			// aapt resource value: 0x7f0b0000
			public const int fillablebarborder = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int fillablebarfill = 2131427329;

			// aapt resource value: 0x7f0b0002
			public const int table_highlight = 2131427330;

			// aapt resource value: 0x7f0b0003
			public const int table_no_highlight = 2131427331;

			// aapt resource value: 0x7f0b0004
			public const int text_main = 2131427332;

			// aapt resource value: 0x7f0b0005
			public const int text_selected_background = 2131427333;

			// aapt resource value: 0x7f0b0006
			public const int theme_black = 2131427334;

			// aapt resource value: 0x7f0b0007
			public const int theme_material_main_color = 2131427335;

			// aapt resource value: 0x7f0b0008
			public const int theme_white = 2131427336;

			// aapt resource value: 0x7f0b0009
			public const int white = 2131427337;

			private Color()
			{
			}
		}

		public partial class Drawable
		{
			// aapt resource value: 0x7f0c0000
			public const int circle_selected_point = 2131492864;

			// aapt resource value: 0x7f0c0001
			public const int circle_unselected_point = 2131492865;

			// aapt resource value: 0x7f0c0002
			public const int click_blue = 2131492866;

			// aapt resource value: 0x7f0c0003
			public const int click_highlight = 2131492867;

			// aapt resource value: 0x7f0c0004
			public const int click_selector = 2131492868;

			// aapt resource value: 0x7f0c0005
			public const int computers = 2131492869;

			// aapt resource value: 0x7f0c0006
			public const int dashboard_image = 2131492870;

			// aapt resource value: 0x7f0c0007
			public const int drawer_shadow = 2131492871;

			// aapt resource value: 0x7f0c0008
			public const int earth = 2131492872;

			// aapt resource value: 0x7f0c0009
			public const int gps = 2131492873;

			// aapt resource value: 0x7f0c000a
			public const int icon = 2131492874;

			// aapt resource value: 0x7f0c000b
			public const int rain = 2131492875;

			// aapt resource value: 0x7f0c000c
			public const int settings = 2131492876;

			// aapt resource value: 0x7f0c000d
			public const int settings_calendar = 2131492877;

			// aapt resource value: 0x7f0c000e
			public const int settings_manual = 2131492878;

			// aapt resource value: 0x7f0c000f
			public const int settings_preferences = 2131492879;

			// aapt resource value: 0x7f0c0010
			public const int settings_server = 2131492880;

			// aapt resource value: 0x7f0c0011
			public const int settings_zone = 2131492881;

			// aapt resource value: 0x7f0c0012
			public const int sprinkler_ground = 2131492882;

			// aapt resource value: 0x7f0c0013
			public const int text_selected_background = 2131492883;

			// aapt resource value: 0x7f0c0014
			public const int wait = 2131492884;

			// aapt resource value: 0x7f0c0015
			public const int water_meter = 2131492885;

			private Drawable()
			{
			}
		}

		public partial class Id
		{
			// aapt resource value: 0x7f0d0000
			public const int blowOutGroup = 2131558400;

			// aapt resource value: 0x7f0d0001
			public const int blowOutOff = 2131558401;

			// aapt resource value: 0x7f0d0002
			public const int blowOutOn = 2131558402;

			// aapt resource value: 0x7f0d0003
			public const int bottom = 2131558403;

			// aapt resource value: 0x7f0d0004
			public const int btnAdd = 2131558404;

			// aapt resource value: 0x7f0d0005
			public const int btnDone = 2131558405;

			// aapt resource value: 0x7f0d0006
			public const int btnSaveServer = 2131558406;

			// aapt resource value: 0x7f0d0007
			public const int btnSelect = 2131558407;

			// aapt resource value: 0x7f0d0008
			public const int button = 2131558408;

			// aapt resource value: 0x7f0d0009
			public const int calibrate = 2131558409;

			// aapt resource value: 0x7f0d000a
			public const int connect = 2131558410;

			// aapt resource value: 0x7f0d000b
			public const int consumerLoginButton = 2131558411;

			// aapt resource value: 0x7f0d000c
			public const int container = 2131558412;

			// aapt resource value: 0x7f0d000d
			public const int content_frame = 2131558413;

			// aapt resource value: 0x7f0d000e
			public const int currentDistanceText = 2131558414;

			// aapt resource value: 0x7f0d000f
			public const int currentZone = 2131558415;

			// aapt resource value: 0x7f0d0010
			public const int currentZoneBlowout = 2131558416;

			// aapt resource value: 0x7f0d0011
			public const int decrement = 2131558417;

			// aapt resource value: 0x7f0d0012
			public const int device_ssid_list = 2131558418;

			// aapt resource value: 0x7f0d0013
			public const int dividerKeepOn = 2131558419;

			// aapt resource value: 0x7f0d0014
			public const int drawer = 2131558420;

			// aapt resource value: 0x7f0d0015
			public const int drawer_layout = 2131558421;

			// aapt resource value: 0x7f0d0016
			public const int duration = 2131558422;

			// aapt resource value: 0x7f0d0017
			public const int eight = 2131558423;

			// aapt resource value: 0x7f0d0018
			public const int eleven = 2131558424;

			// aapt resource value: 0x7f0d0019
			public const int erase = 2131558425;

			// aapt resource value: 0x7f0d001a
			public const int exit = 2131558426;

			// aapt resource value: 0x7f0d001b
			public const int fillablebar = 2131558427;

			// aapt resource value: 0x7f0d001c
			public const int first = 2131558428;

			// aapt resource value: 0x7f0d001d
			public const int five = 2131558429;

			// aapt resource value: 0x7f0d001e
			public const int four = 2131558430;

			// aapt resource value: 0x7f0d001f
			public const int fragment_container = 2131558431;

			// aapt resource value: 0x7f0d0020
			public const int GallonsUsed = 2131558432;

			// aapt resource value: 0x7f0d0021
			public const int graphView = 2131558433;

			// aapt resource value: 0x7f0d0022
			public const int imageview = 2131558434;

			// aapt resource value: 0x7f0d0023
			public const int imgIcon = 2131558435;

			// aapt resource value: 0x7f0d0024
			public const int increment = 2131558436;

			// aapt resource value: 0x7f0d0025
			public const int InfoBox = 2131558437;

			// aapt resource value: 0x7f0d0026
			public const int installerLoginButton = 2131558438;

			// aapt resource value: 0x7f0d0027
			public const int isEnabledGroup = 2131558439;

			// aapt resource value: 0x7f0d0028
			public const int isEnabledOff = 2131558440;

			// aapt resource value: 0x7f0d0029
			public const int isEnabledOn = 2131558441;

			// aapt resource value: 0x7f0d002a
			public const int lblNoCustomers = 2131558442;

			// aapt resource value: 0x7f0d002b
			public const int left = 2131558443;

			// aapt resource value: 0x7f0d002c
			public const int list = 2131558444;

			// aapt resource value: 0x7f0d002d
			public const int ListSprinklerHealth = 2131558445;

			// aapt resource value: 0x7f0d002e
			public const int listview = 2131558446;

			// aapt resource value: 0x7f0d002f
			public const int lstServerList = 2131558447;

			// aapt resource value: 0x7f0d0030
			public const int lstView = 2131558448;

			// aapt resource value: 0x7f0d0031
			public const int menu_add = 2131558449;

			// aapt resource value: 0x7f0d0032
			public const int menu_server_id = 2131558450;

			// aapt resource value: 0x7f0d0033
			public const int menu_zone = 2131558451;

			// aapt resource value: 0x7f0d0034
			public const int message = 2131558452;

			// aapt resource value: 0x7f0d0035
			public const int middle = 2131558453;

			// aapt resource value: 0x7f0d0036
			public const int mnuAdd = 2131558454;

			// aapt resource value: 0x7f0d0037
			public const int mnuRemove = 2131558455;

			// aapt resource value: 0x7f0d0038
			public const int name = 2131558456;

			// aapt resource value: 0x7f0d0039
			public const int network_ssid_list = 2131558457;

			// aapt resource value: 0x7f0d003a
			public const int nine = 2131558458;

			// aapt resource value: 0x7f0d003b
			public const int powerOnOffGroup = 2131558459;

			// aapt resource value: 0x7f0d003c
			public const int progress = 2131558460;

			// aapt resource value: 0x7f0d003d
			public const int radFlowMeter1 = 2131558461;

			// aapt resource value: 0x7f0d003e
			public const int radFlowMeter2 = 2131558462;

			// aapt resource value: 0x7f0d003f
			public const int recall = 2131558463;

			// aapt resource value: 0x7f0d0040
			public const int right = 2131558464;

			// aapt resource value: 0x7f0d0041
			public const int rolloverControllerButton = 2131558465;

			// aapt resource value: 0x7f0d0042
			public const int rolloverDirectConnectSignInButton = 2131558466;

			// aapt resource value: 0x7f0d0043
			public const int rolloverNetworkPasswordEdit = 2131558467;

			// aapt resource value: 0x7f0d0044
			public const int rolloverNetworkSignInButton = 2131558468;

			// aapt resource value: 0x7f0d0045
			public const int rolloverNetworkSsidEdit = 2131558469;

			// aapt resource value: 0x7f0d0046
			public const int rolloverStoreButton = 2131558470;

			// aapt resource value: 0x7f0d0047
			public const int rolloverToolbar = 2131558471;

			// aapt resource value: 0x7f0d0048
			public const int rotateButton = 2131558472;

			// aapt resource value: 0x7f0d0049
			public const int RunTime = 2131558473;

			// aapt resource value: 0x7f0d004a
			public const int runTime = 2131558474;

			// aapt resource value: 0x7f0d004b
			public const int saveInsertButton = 2131558475;

			// aapt resource value: 0x7f0d004c
			public const int scheduleNumber0 = 2131558476;

			// aapt resource value: 0x7f0d004d
			public const int scheduleNumber1 = 2131558477;

			// aapt resource value: 0x7f0d004e
			public const int scheduleNumber2 = 2131558478;

			// aapt resource value: 0x7f0d004f
			public const int scheduleNumber3 = 2131558479;

			// aapt resource value: 0x7f0d0050
			public const int scheduleNumberContainer = 2131558480;

			// aapt resource value: 0x7f0d0051
			public const int scheduleNumberGroup = 2131558481;

			// aapt resource value: 0x7f0d0052
			public const int scheduleSummaryList = 2131558482;

			// aapt resource value: 0x7f0d0053
			public const int second = 2131558483;

			// aapt resource value: 0x7f0d0054
			public const int settingsContent = 2131558484;

			// aapt resource value: 0x7f0d0055
			public const int seven = 2131558485;

			// aapt resource value: 0x7f0d0056
			public const int show_password = 2131558486;

			// aapt resource value: 0x7f0d0057
			public const int six = 2131558487;

			// aapt resource value: 0x7f0d0058
			public const int spnOption1 = 2131558488;

			// aapt resource value: 0x7f0d0059
			public const int spnOption2 = 2131558489;

			// aapt resource value: 0x7f0d005a
			public const int spnOption3 = 2131558490;

			// aapt resource value: 0x7f0d005b
			public const int spnOption4 = 2131558491;

			// aapt resource value: 0x7f0d005c
			public const int spnOption5 = 2131558492;

			// aapt resource value: 0x7f0d005d
			public const int spnOption6 = 2131558493;

			// aapt resource value: 0x7f0d005e
			public const int spnOption7 = 2131558494;

			// aapt resource value: 0x7f0d005f
			public const int spnOption8 = 2131558495;

			// aapt resource value: 0x7f0d0060
			public const int spnSensorOption = 2131558496;

			// aapt resource value: 0x7f0d0061
			public const int startTime = 2131558497;

			// aapt resource value: 0x7f0d0062
			public const int status_description = 2131558498;

			// aapt resource value: 0x7f0d0063
			public const int statusText = 2131558499;

			// aapt resource value: 0x7f0d0064
			public const int ten = 2131558500;

			// aapt resource value: 0x7f0d0065
			public const int textviewleft = 2131558501;

			// aapt resource value: 0x7f0d0066
			public const int textviewright = 2131558502;

			// aapt resource value: 0x7f0d0067
			public const int three = 2131558503;

			// aapt resource value: 0x7f0d0068
			public const int title = 2131558504;

			// aapt resource value: 0x7f0d0069
			public const int toolbar = 2131558505;

			// aapt resource value: 0x7f0d006a
			public const int top = 2131558506;

			// aapt resource value: 0x7f0d006b
			public const int twelve = 2131558507;

			// aapt resource value: 0x7f0d006c
			public const int txtAddress = 2131558508;

			// aapt resource value: 0x7f0d006d
			public const int txtLeft = 2131558509;

			// aapt resource value: 0x7f0d006e
			public const int txtMiddle = 2131558510;

			// aapt resource value: 0x7f0d006f
			public const int txtName = 2131558511;

			// aapt resource value: 0x7f0d0070
			public const int txtRight = 2131558512;

			// aapt resource value: 0x7f0d0071
			public const int txtTitle = 2131558513;

			// aapt resource value: 0x7f0d0072
			public const int wateringTypeDays = 2131558514;

			// aapt resource value: 0x7f0d0073
			public const int wateringTypeEven = 2131558515;

			// aapt resource value: 0x7f0d0074
			public const int wateringTypeGroup = 2131558516;

			// aapt resource value: 0x7f0d0075
			public const int wateringTypeValue = 2131558517;

			// aapt resource value: 0x7f0d0076
			public const int wateringTypeXDays = 2131558518;

			// aapt resource value: 0x7f0d0077
			public const int zoneListRowFifth = 2131558519;

			// aapt resource value: 0x7f0d0078
			public const int zoneListRowFirst = 2131558520;

			// aapt resource value: 0x7f0d0079
			public const int zoneListRowFourth = 2131558521;

			// aapt resource value: 0x7f0d007a
			public const int zoneListRowSecond = 2131558522;

			// aapt resource value: 0x7f0d007b
			public const int zoneListRowThird = 2131558523;

			private Id()
			{
			}
		}

		public partial class Layout
		{
			// aapt resource value: 0x7f0e0000
			public const int activity_container_toolbar = 2131623936;

			// aapt resource value: 0x7f0e0001
			public const int activity_login = 2131623937;

			// aapt resource value: 0x7f0e0002
			public const int activity_main = 2131623938;

			// aapt resource value: 0x7f0e0003
			public const int AddServer = 2131623939;

			// aapt resource value: 0x7f0e0004
			public const int CalibrateFragment = 2131623940;

			// aapt resource value: 0x7f0e0005
			public const int drawer_row = 2131623941;

			// aapt resource value: 0x7f0e0006
			public const int fragment_dashboard = 2131623942;

			// aapt resource value: 0x7f0e0007
			public const int fragment_editcustomer = 2131623943;

			// aapt resource value: 0x7f0e0008
			public const int fragment_select = 2131623944;

			// aapt resource value: 0x7f0e0009
			public const int fragment_settings_list = 2131623945;

			// aapt resource value: 0x7f0e000a
			public const int fragment_settings_wifi = 2131623946;

			// aapt resource value: 0x7f0e000b
			public const int fragment_zone = 2131623947;

			// aapt resource value: 0x7f0e000c
			public const int green_bar = 2131623948;

			// aapt resource value: 0x7f0e000d
			public const int ManualLayout = 2131623949;

			// aapt resource value: 0x7f0e000e
			public const int multiple_zone_row = 2131623950;

			// aapt resource value: 0x7f0e000f
			public const int rollover = 2131623951;

			// aapt resource value: 0x7f0e0010
			public const int rollover_directconnect_result = 2131623952;

			// aapt resource value: 0x7f0e0011
			public const int rollover_directconnect_start = 2131623953;

			// aapt resource value: 0x7f0e0012
			public const int rollover_network_connect_status = 2131623954;

			// aapt resource value: 0x7f0e0013
			public const int rollover_network_start = 2131623955;

			// aapt resource value: 0x7f0e0014
			public const int rollover_selection = 2131623956;

			// aapt resource value: 0x7f0e0015
			public const int row_3_col_clickable_list = 2131623957;

			// aapt resource value: 0x7f0e0016
			public const int row_four_column_text = 2131623958;

			// aapt resource value: 0x7f0e0017
			public const int row_item_calibrate = 2131623959;

			// aapt resource value: 0x7f0e0018
			public const int row_item_servers = 2131623960;

			// aapt resource value: 0x7f0e0019
			public const int row_navigation_drawer = 2131623961;

			// aapt resource value: 0x7f0e001a
			public const int ScheduleLayout = 2131623962;

			// aapt resource value: 0x7f0e001b
			public const int Servers = 2131623963;

			// aapt resource value: 0x7f0e001c
			public const int ThreeColumnRow = 2131623964;

			// aapt resource value: 0x7f0e001d
			public const int ThreeColumnRowLargeEnd = 2131623965;

			// aapt resource value: 0x7f0e001e
			public const int twocolumn = 2131623966;

			// aapt resource value: 0x7f0e001f
			public const int wifi_picker = 2131623967;

			private Layout()
			{
			}
		}

		public partial class Menu
		{
			// aapt resource value: 0x7f0f0000
			public const int dashboard = 2131689472;

			// aapt resource value: 0x7f0f0001
			public const int ManualMenu = 2131689473;

			// aapt resource value: 0x7f0f0002
			public const int ServersMenu = 2131689474;

			// aapt resource value: 0x7f0f0003
			public const int settings_password_menu = 2131689475;

			// aapt resource value: 0x7f0f0004
			public const int zone = 2131689476;

			// aapt resource value: 0x7f0f0005
			public const int Zone_Menu = 2131689477;

			private Menu()
			{
			}
		}

		public partial class String
		{
			// aapt resource value: 0x7f100000
			public const int adding_server = 2131755008;

			// aapt resource value: 0x7f100001
			public const int alert_options = 2131755009;

			// aapt resource value: 0x7f100002
			public const int area = 2131755010;

			// aapt resource value: 0x7f100003
			public const int btnAdd = 2131755011;

			// aapt resource value: 0x7f100004
			public const int btnEdit = 2131755012;

			// aapt resource value: 0x7f100005
			public const int button_cancel = 2131755013;

			// aapt resource value: 0x7f100006
			public const int button_insert = 2131755014;

			// aapt resource value: 0x7f100007
			public const int button_ok = 2131755015;

			// aapt resource value: 0x7f100008
			public const int button_save = 2131755016;

			// aapt resource value: 0x7f100009
			public const int calibrating = 2131755017;

			// aapt resource value: 0x7f10000a
			public const int cancel = 2131755018;

			// aapt resource value: 0x7f10000b
			public const int changing_server = 2131755019;

			// aapt resource value: 0x7f10000c
			public const int changing_zone = 2131755020;

			// aapt resource value: 0x7f10000d
			public const int checking_manual_status = 2131755021;

			// aapt resource value: 0x7f10000e
			public const int clear_exit = 2131755022;

			// aapt resource value: 0x7f10000f
			public const int clearing_zone_error = 2131755023;

			// aapt resource value: 0x7f100010
			public const int connecting = 2131755024;

			// aapt resource value: 0x7f100011
			public const int controller_response_unknown = 2131755025;

			// aapt resource value: 0x7f100012
			public const int deleting_position = 2131755026;

			// aapt resource value: 0x7f100013
			public const int deleting_server = 2131755027;

			// aapt resource value: 0x7f100014
			public const int dialog_connectdiff_message = 2131755028;

			// aapt resource value: 0x7f100015
			public const int dialog_connectdiff_title = 2131755029;

			// aapt resource value: 0x7f100016
			public const int dialog_deletecustomer_message = 2131755030;

			// aapt resource value: 0x7f100017
			public const int dialog_deletecustomer_title = 2131755031;

			// aapt resource value: 0x7f100018
			public const int dialog_wifi_cannot_see_message = 2131755032;

			// aapt resource value: 0x7f100019
			public const int dialog_wifi_cannot_see_okay = 2131755033;

			// aapt resource value: 0x7f10001a
			public const int dialog_wifi_cannot_see_title = 2131755034;

			// aapt resource value: 0x7f10001b
			public const int dialog_wifi_manual_message = 2131755035;

			// aapt resource value: 0x7f10001c
			public const int dialog_wifi_manual_okay = 2131755036;

			// aapt resource value: 0x7f10001d
			public const int dialog_wifi_manual_title = 2131755037;

			// aapt resource value: 0x7f10001e
			public const int dialog_wifi_not_connected_message = 2131755038;

			// aapt resource value: 0x7f10001f
			public const int dialog_wifi_not_connected_open_settings = 2131755039;

			// aapt resource value: 0x7f100020
			public const int dialog_wifi_not_connected_title = 2131755040;

			// aapt resource value: 0x7f100021
			public const int done = 2131755041;

			// aapt resource value: 0x7f100022
			public const int drawer_close = 2131755042;

			// aapt resource value: 0x7f100023
			public const int drawer_open = 2131755043;

			// aapt resource value: 0x7f100024
			public const int editing_server = 2131755044;

			// aapt resource value: 0x7f100025
			public const int erase_zone_description = 2131755045;

			// aapt resource value: 0x7f100026
			public const int erasing = 2131755046;

			// aapt resource value: 0x7f100027
			public const int error = 2131755047;

			// aapt resource value: 0x7f100028
			public const int error_add_server_address = 2131755048;

			// aapt resource value: 0x7f100029
			public const int error_add_server_flowmeter = 2131755049;

			// aapt resource value: 0x7f10002a
			public const int error_calibration = 2131755050;

			// aapt resource value: 0x7f10002b
			public const int error_flow = 2131755051;

			// aapt resource value: 0x7f10002c
			public const int error_memory = 2131755052;

			// aapt resource value: 0x7f10002d
			public const int error_no_controller = 2131755053;

			// aapt resource value: 0x7f10002e
			public const int error_no_server = 2131755054;

			// aapt resource value: 0x7f10002f
			public const int error_no_sprinkler = 2131755055;

			// aapt resource value: 0x7f100030
			public const int error_rotor = 2131755056;

			// aapt resource value: 0x7f100031
			public const int error_server = 2131755057;

			// aapt resource value: 0x7f100032
			public const int error_solution_calibration = 2131755058;

			// aapt resource value: 0x7f100033
			public const int error_solution_flow = 2131755059;

			// aapt resource value: 0x7f100034
			public const int error_solution_memory = 2131755060;

			// aapt resource value: 0x7f100035
			public const int error_solution_no_controller = 2131755061;

			// aapt resource value: 0x7f100036
			public const int error_solution_no_server = 2131755062;

			// aapt resource value: 0x7f100037
			public const int error_solution_no_sprinkler = 2131755063;

			// aapt resource value: 0x7f100038
			public const int error_solution_rotor = 2131755064;

			// aapt resource value: 0x7f100039
			public const int error_solution_server = 2131755065;

			// aapt resource value: 0x7f10003a
			public const int error_solution_valve = 2131755066;

			// aapt resource value: 0x7f10003b
			public const int error_solution_wiring = 2131755067;

			// aapt resource value: 0x7f10003c
			public const int error_valve = 2131755068;

			// aapt resource value: 0x7f10003d
			public const int error_wiring = 2131755069;

			// aapt resource value: 0x7f10003e
			public const int exiting = 2131755070;

			// aapt resource value: 0x7f10003f
			public const int faq_error_message = 2131755071;

			// aapt resource value: 0x7f100040
			public const int faq_error_title = 2131755072;

			// aapt resource value: 0x7f100041
			public const int firmware_version_not_compatible = 2131755073;

			// aapt resource value: 0x7f100042
			public const int firmware_version_not_found = 2131755074;

			// aapt resource value: 0x7f100043
			public const int firsttimedialog_title = 2131755075;

			// aapt resource value: 0x7f100044
			public const int flow = 2131755076;

			// aapt resource value: 0x7f100045
			public const int gallons_used_onlast7days = 2131755077;

			// aapt resource value: 0x7f100046
			public const int getting_zone_status = 2131755078;

			// aapt resource value: 0x7f100047
			public const int going_to_position = 2131755079;

			// aapt resource value: 0x7f100048
			public const int invalid_parsing_response = 2131755080;

			// aapt resource value: 0x7f100049
			public const int limit_reached = 2131755081;

			// aapt resource value: 0x7f10004a
			public const int list_options_delete_position = 2131755082;

			// aapt resource value: 0x7f10004b
			public const int list_options_go_to_position = 2131755083;

			// aapt resource value: 0x7f10004c
			public const int loading = 2131755084;

			// aapt resource value: 0x7f10004d
			public const int loading_calibration = 2131755085;

			// aapt resource value: 0x7f10004e
			public const int loading_dashboard = 2131755086;

			// aapt resource value: 0x7f10004f
			public const int loading_data = 2131755087;

			// aapt resource value: 0x7f100050
			public const int loading_manual = 2131755088;

			// aapt resource value: 0x7f100051
			public const int loading_positions = 2131755089;

			// aapt resource value: 0x7f100052
			public const int loading_schedule = 2131755090;

			// aapt resource value: 0x7f100053
			public const int loading_servers = 2131755091;

			// aapt resource value: 0x7f100054
			public const int loading_zone = 2131755092;

			// aapt resource value: 0x7f100055
			public const int loading_zones = 2131755093;

			// aapt resource value: 0x7f100056
			public const int manual = 2131755094;

			// aapt resource value: 0x7f100057
			public const int manual_currentzone_format = 2131755095;

			// aapt resource value: 0x7f100058
			public const int manual_currentzoneblowout_format = 2131755096;

			// aapt resource value: 0x7f100059
			public const int manual_run = 2131755097;

			// aapt resource value: 0x7f10005a
			public const int manual_runtime_format = 2131755098;

			// aapt resource value: 0x7f10005b
			public const int manual_setonoffstatus = 2131755099;

			// aapt resource value: 0x7f10005c
			public const int maximum_point_diplay = 2131755100;

			// aapt resource value: 0x7f10005d
			public const int menu_calibrate = 2131755101;

			// aapt resource value: 0x7f10005e
			public const int navigation_calibrate = 2131755102;

			// aapt resource value: 0x7f10005f
			public const int navigation_controllers = 2131755103;

			// aapt resource value: 0x7f100060
			public const int navigation_sensors = 2131755104;

			// aapt resource value: 0x7f100061
			public const int navigation_settings = 2131755105;

			// aapt resource value: 0x7f100062
			public const int navigation_usage = 2131755106;

			// aapt resource value: 0x7f100063
			public const int navigation_zone = 2131755107;

			// aapt resource value: 0x7f100064
			public const int next_watered_day = 2131755108;

			// aapt resource value: 0x7f100065
			public const int no = 2131755109;

			// aapt resource value: 0x7f100066
			public const int not_connected_message = 2131755110;

			// aapt resource value: 0x7f100067
			public const int not_connected_title = 2131755111;

			// aapt resource value: 0x7f100068
			public const int not_connected_view_settings = 2131755112;

			// aapt resource value: 0x7f100069
			public const int ok = 2131755113;

			// aapt resource value: 0x7f10006a
			public const int only_one_zone_valve = 2131755114;

			// aapt resource value: 0x7f10006b
			public const int popup_missing_input_password = 2131755115;

			// aapt resource value: 0x7f10006c
			public const int popup_missing_input_ssid = 2131755116;

			// aapt resource value: 0x7f10006d
			public const int popup_password_message = 2131755117;

			// aapt resource value: 0x7f10006e
			public const int popup_password_title = 2131755118;

			// aapt resource value: 0x7f10006f
			public const int popup_select_zone = 2131755119;

			// aapt resource value: 0x7f100070
			public const int progress_percent_format = 2131755120;

			// aapt resource value: 0x7f100071
			public const int progress_rebooting = 2131755121;

			// aapt resource value: 0x7f100072
			public const int reading_server = 2131755122;

			// aapt resource value: 0x7f100073
			public const int recall_point = 2131755123;

			// aapt resource value: 0x7f100074
			public const int recall_point_description = 2131755124;

			// aapt resource value: 0x7f100075
			public const int recalling = 2131755125;

			// aapt resource value: 0x7f100076
			public const int rollover_action_need_to_connect_button = 2131755126;

			// aapt resource value: 0x7f100077
			public const int rollover_action_searching_button = 2131755127;

			// aapt resource value: 0x7f100078
			public const int rollover_network_status_failed_description = 2131755128;

			// aapt resource value: 0x7f100079
			public const int rollover_network_status_searching_description = 2131755129;

			// aapt resource value: 0x7f10007a
			public const int rollover_network_status_success_description = 2131755130;

			// aapt resource value: 0x7f10007b
			public const int rollover_password_empty = 2131755131;

			// aapt resource value: 0x7f10007c
			public const int rollover_save_failed = 2131755132;

			// aapt resource value: 0x7f10007d
			public const int rollover_ssid_empty = 2131755133;

			// aapt resource value: 0x7f10007e
			public const int rollover_status_needsNetworkChange_description = 2131755134;

			// aapt resource value: 0x7f10007f
			public const int row_server_sensor = 2131755135;

			// aapt resource value: 0x7f100080
			public const int runtime_amount = 2131755136;

			// aapt resource value: 0x7f100081
			public const int saving = 2131755137;

			// aapt resource value: 0x7f100082
			public const int schedule = 2131755138;

			// aapt resource value: 0x7f100083
			public const int schedule_choose_format = 2131755139;

			// aapt resource value: 0x7f100084
			public const int schedule_choose_format_everyxdays = 2131755140;

			// aapt resource value: 0x7f100085
			public const int schedule_clicktoset = 2131755141;

			// aapt resource value: 0x7f100086
			public const int schedule_isdisabled = 2131755142;

			// aapt resource value: 0x7f100087
			public const int schedule_isenabled = 2131755143;

			// aapt resource value: 0x7f100088
			public const int schedule_maximum_duration_toast_warning = 2131755144;

			// aapt resource value: 0x7f100089
			public const int schedule_setduration_format = 2131755145;

			// aapt resource value: 0x7f10008a
			public const int schedule_setrevolutions_format = 2131755146;

			// aapt resource value: 0x7f10008b
			public const int schedule_status_format = 2131755147;

			// aapt resource value: 0x7f10008c
			public const int schedule_x1rev_format = 2131755148;

			// aapt resource value: 0x7f10008d
			public const int schedule_xrevs_format = 2131755149;

			// aapt resource value: 0x7f10008e
			public const int sending_moisture = 2131755150;

			// aapt resource value: 0x7f10008f
			public const int server_error_select_title = 2131755151;

			// aapt resource value: 0x7f100090
			public const int server_number = 2131755152;

			// aapt resource value: 0x7f100091
			public const int server_select_only_one = 2131755153;

			// aapt resource value: 0x7f100092
			public const int server_select_title = 2131755154;

			// aapt resource value: 0x7f100093
			public const int setting_duration = 2131755155;

			// aapt resource value: 0x7f100094
			public const int setting_revs = 2131755156;

			// aapt resource value: 0x7f100095
			public const int setting_schedule_item = 2131755157;

			// aapt resource value: 0x7f100096
			public const int setting_schedule_number = 2131755158;

			// aapt resource value: 0x7f100097
			public const int settings_done = 2131755159;

			// aapt resource value: 0x7f100098
			public const int settings_manual = 2131755160;

			// aapt resource value: 0x7f100099
			public const int settings_rollover = 2131755161;

			// aapt resource value: 0x7f10009a
			public const int settings_wait = 2131755162;

			// aapt resource value: 0x7f10009b
			public const int settings_wifi_settings = 2131755163;

			// aapt resource value: 0x7f10009c
			public const int start_programming = 2131755164;

			// aapt resource value: 0x7f10009d
			public const int stopping = 2131755165;

			// aapt resource value: 0x7f10009e
			public const int submitting_manual_changes = 2131755166;

			// aapt resource value: 0x7f10009f
			public const int title_add_server = 2131755167;

			// aapt resource value: 0x7f1000a0
			public const int title_dashboard = 2131755168;

			// aapt resource value: 0x7f1000a1
			public const int title_select_a_server = 2131755169;

			// aapt resource value: 0x7f1000a2
			public const int title_servers_fragment = 2131755170;

			// aapt resource value: 0x7f1000a3
			public const int toast_no_address_selected = 2131755171;

			// aapt resource value: 0x7f1000a4
			public const int toast_please_enter_address = 2131755172;

			// aapt resource value: 0x7f1000a5
			public const int toast_please_enter_name = 2131755173;

			// aapt resource value: 0x7f1000a6
			public const int topbar_calibrate = 2131755174;

			// aapt resource value: 0x7f1000a7
			public const int want_to_start_programming = 2131755175;

			// aapt resource value: 0x7f1000a8
			public const int yes = 2131755176;

			// aapt resource value: 0x7f1000a9
			public const int yes_calibrate = 2131755177;

			// aapt resource value: 0x7f1000aa
			public const int zone = 2131755178;

			// aapt resource value: 0x7f1000ab
			public const int zone_calibrated = 2131755179;

			// aapt resource value: 0x7f1000ac
			public const int zone_calibrated_message = 2131755180;

			// aapt resource value: 0x7f1000ad
			public const int zone_current_distance_format = 2131755181;

			// aapt resource value: 0x7f1000ae
			public const int zone_error_select_title = 2131755182;

			// aapt resource value: 0x7f1000af
			public const int zone_not_calibrated = 2131755183;

			// aapt resource value: 0x7f1000b0
			public const int zone_number = 2131755184;

			// aapt resource value: 0x7f1000b1
			public const int zone_select_only_one = 2131755185;

			// aapt resource value: 0x7f1000b2
			public const int zone_select_title = 2131755186;

			// aapt resource value: 0x7f1000b3
			public const int settings_email_log = 2131755187;

			// aapt resource value: 0x7f1000b4
			public const int settings_passwords = 2131755188;

			// aapt resource value: 0x7f1000b5
			public const int settings_wifi_modes = 2131755189;

			// aapt resource value: 0x7f1000b6
			public const int erase_zone = 2131755190;

			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
