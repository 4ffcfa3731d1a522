/*
 * Static helpers shared by the screens, the widgets and the Lua binding. They cover null-tolerant
 * wrappers over NGUI components, text formatting and localization, screen-size maths, easing
 * curves, server-adjusted time, JSON path lookup, file work under the write folder, and reporting.
 * Several helpers keep static state between calls. SetGray and SetDisableButtonWithLabel remember
 * original colors and label effects so that a later false call can restore them. General logs
 * queue until authentication. Network-speed timing and reserved error reports wait for a later
 * call to finish them.
 */
using SELLEVIK.Zenbevan.Script;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// UI まわりの共通処理: 表示の切り替え、テキスト、時間計算、ファイル操作、レポート送信など。
/// The static helpers that the screens, widgets and the Lua library "UIUtil" (LuaBind_UIUtil) share.
/// Every helper that takes a UI object tolerates null and then does nothing.
/// </summary>
public static class UIUtil
{
	#region enums
	/// <summary>フレームレートの種類 (Lua の eFrameRateType と同じ番号)</summary>
	public enum eFrameRateType
	{
		/// <summary>
		/// FrameRateOf maps FLEXIBLE, like any unlisted value, to -1.
		/// </summary>
		FLEXIBLE = 0,
		SUPER_LOW = 1,
		LOW = 2,
		MEDIUM = 3,
		HIGH = 4,
		// 省電力設定の値: ON は 24fps、OFF は 30fps
		FPS24 = MEDIUM,
		/// <summary>
		/// FPS24 and FPS30 equal MEDIUM and HIGH, so FrameRateOf gives them 24 and 30 through those
		/// cases.
		/// </summary>
		FPS30 = HIGH,
	}

	/// <summary>イージングの種類 (Lua の Easing と同じ番号)</summary>
	public enum Easing
	{
		Linear = 0,
		/// <summary>
		/// The values count up from 0 in declaration order, so inserting a member renumbers all
		/// later ones; Ease_progress treats QuadIn exactly like EaseInQuad.
		/// </summary>
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInExpo,
		EaseOutExpo,
		EaseInOutExpo,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		QuadIn,
		SineInOut,
	}

	/// <summary>汎用ログ種別 (Lua の GENERAL_LOG_TYPE と同じ番号)</summary>
	public enum GENERAL_LOG_TYPE
	{
		/// <summary>
		/// Later members count up from 1000, so TYPE_PLAYERPREFS_FAILED is 1004 and
		/// TYPE_NET_SPEED_INFO is 1013; reportGeneralLog sends this number, so reordering changes
		/// what is sent.
		/// </summary>
		TYPE_BEGIN = 1000,
		TYPE_UPDATE_STORE_BUTTON,
		TYPE_USER_TRANSFER_SENT,
		TYPE_USER_TRANSFER_CLOSE,
		TYPE_PLAYERPREFS_FAILED,
		TYPE_SUDDENLY_UCODE_CHANGE,
		TYPE_CLOUD_RESTORE_BKUP,
		TYPE_CLOUD_SIGN_ERROR,
		TYPE_CLOUD_SAVE_ERROR,
		TYPE_CLOUD_LOAD_ERROR,
		TYPE_CLOUD_BACK_UUID_CHANGED,
		TYPE_CLOUD_SAVE_SUCCESS,
		TYPE_FORCE_LOCATION_INFO,
		TYPE_NET_SPEED_INFO,
		TYPE_CLOUD_SIGN_CANCEL,
		TYPE_PVP_BG_STATE,
		TYPE_REPORT_PERF_TIME,
		TYPE_CLOUD_AUTO_SIGNEDIN,
		TYPE_OLD_ASSETPATH_RESULT,
		TYPE_MACRO_WARNNING,
	}

	/// <summary>汎用通知ファイルの種別</summary>
	public enum GENERAL_NOTIFY_TYPE
	{
		/// <summary>
		/// setGeneralNotify writes this number before the comma in the notify file.
		/// </summary>
		TYPE_EXIST_USER = 1,
	}

	/// <summary>処理時間計測の ID</summary>
	public enum TIME_PERF_ID
	{
		LOGIN_WORLD = 0,
		POPUP_VIEWSETTINGS_INIT = 1,
	}

	/// <summary>書き込み先変更の結果 (ビットの組み合わせ)</summary>
	[Flags]
	public enum CHG_WRITE_PERMI_RESULT
	{
		/// <summary>
		/// Each value is a single bit so results can be combined, e.g. DIFF_DEL | REPORTED is 12.
		/// </summary>
		NONE = 0,
		SAME = 1,
		DIFF_BUT_SKIP = 2,
		DIFF_DEL = 4,
		REPORTED = 8,
	}

	/// <summary>ロビー参加失敗の原因</summary>
	public enum ReportJoinLobbyFailedType
	{
		UNKNOWN = 0,
		ROUTE = 1,
		SERVER = 2,
	}
	#endregion

	#region static state
	/// <summary>
	/// The cap changeFrameRate enforces; with the default HIGH no rate above 30 is set.
	/// </summary>
	public static eFrameRateType maximumFrameRate = eFrameRateType.HIGH;
	public static CHG_WRITE_PERMI_RESULT chgWritePermiResult = CHG_WRITE_PERMI_RESULT.NONE;
	public static ReportJoinLobbyFailedType reportJoinLobbyFailedType = ReportJoinLobbyFailedType.UNKNOWN;

	/// <summary>端末の空きメモリ (MB) とメモリ不足警告の回数。システム情報レポートで送る。</summary>
	public static int AvailableMemoryMB;
	public static int WarnedLowMemoryCnt;
	public static bool isLowmemory;

	/// <summary>汎用ログ送信 (SYSTEM_REPORT_GENERAL_LOG) の中身</summary>
	public static string GeneralLogType = string.Empty;
	/// <summary>
	/// reportGeneralLog overwrites both fields just before each SYSTEM_REPORT_GENERAL_LOG access,
	/// so they always hold the most recent log.
	/// </summary>
	public static string GeneralLogData = string.Empty;

	/// <summary>通信速度レポートを送るか (サーバ設定) と、次の通信を計測するか</summary>
	public static bool IsReportNetSpd;
	private static bool s_isReportNetSpdNextAccess;
	private static double s_netSpdStartTime;
	public static bool IsReportNetSpdNextAccess
	{
		get { return s_isReportNetSpdNextAccess; }
		set
		{
			// Any assignment, false included, restarts the timer on the following line, so set the
			// flag once, right before the access to be measured.
			s_isReportNetSpdNextAccess = value;
			// 計測はフラグを立てた時点から始まる
			s_netSpdStartTime = DeviceUtcNowTimeDouble;
		}
	}
	#endregion

	#region active / component
	public static bool SetActive(GameObject obj, bool val = true)
	{
		if (obj == null)
		{
			return false;
		}
		// SetActive is called only when the state differs; the return value is false just for a
		// null object, not for "nothing changed".
		if (obj.activeSelf != val)
		{
			obj.SetActive(val);
		}
		return true;
	}

	public static bool SetActive(Component component, bool val = true)
	{
		if (component == null)
		{
			return false;
		}
		// A null component returns false without touching anything.
		return SetActive(component.gameObject, val);
	}

	public static T GetComponent<T>(GameObject obj) where T : Component
	{
		if (obj == null)
		{
			return null;
		}
		return obj.GetComponent<T>();
	}

	/// <summary>
	/// data[key] を T として返す。辞書が無い、キーが無い、型が違うときは defValue。
	/// 数値は int/long/double の違いを吸収し、列挙型は数値からも変換する。
	/// </summary>
	public static T GetData<T>(Dictionary<string, object> data, string key, T defaultValue = default(T))
	{
		if (data == null || key == null)
		{
			return defaultValue;
		}
		object value;
		if (!data.TryGetValue(key, out value) || value == null)
		{
			return defaultValue;
		}
		// An exact type match is returned directly; the conversions below run only for mismatches
		// such as a long stored where an int is asked for.
		if (value is T)
		{
			return (T)value;
		}
		try
		{
			// A Nullable target converts to its underlying type, so asking for int? with a stored
			// long 5 yields 5.
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (type.IsEnum)
			{
				if (value is string)
				{
					// Enum names are matched case-sensitively; an unknown name throws, is caught,
					// and gives defaultValue.
					return (T)Enum.Parse(type, (string)value);
				}
				// Numbers go through long, so a double 2.0 becomes enum value 2; Convert.ToInt64
				// rounds halves to even, so 2.5 becomes 2.
				return (T)Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			{
				// Covers numeric and string forms, e.g. long 7 to int 7 or "3" to int 3; overflow
				// or unparsable text throws and ends in defaultValue.
				return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
		}
		catch (Exception)
		{
		}
		// Also reached for targets that are neither enums nor IConvertible, such as arrays or
		// dictionaries.
		return defaultValue;
	}
	#endregion

	#region text
	public static void SetText(UILabel label, string text)
	{
		if (label == null)
		{
			return;
		}
		// A null text becomes empty, so the label never receives null.
		label.text = text ?? string.Empty;
	}

	public static void SetText(GameObject obj, string text)
	{
		if (obj == null)
		{
			return;
		}
		// An object without a UILabel passes null on, and the overload above then does nothing.
		SetText(obj.GetComponent<UILabel>(), text);
	}

	public static void SetText(List<UILabel> labels, string text)
	{
		if (labels == null)
		{
			return;
		}
		foreach (UILabel label in labels)
		{
			SetText(label, text);
		}
	}

	/// <summary>string.Format と同じ。書式が null なら空文字、書式が壊れていれば書式そのものを返す。</summary>
	public static string Format(string format, params object[] args)
	{
		if (format == null)
		{
			return string.Empty;
		}
		// With no arguments the format is returned as is, so "{0}" stays literal and "{{" is not
		// turned into "{".
		if (args == null || args.Length == 0)
		{
			return format;
		}
		try
		{
			// A format asking for more arguments than given, e.g. "{1}" with one argument, throws
			// FormatException, and the raw format is shown instead.
			return string.Format(format, args);
		}
		catch (FormatException ex)
		{
			Debug.LogWarning("UIUtil.Format: " + ex.Message + " format=" + format);
			return format;
		}
	}

	/// <summary>文字列中の "\n" (2 文字) を改行にする</summary>
	public static string ReplaceLine(string text)
	{
		if (text == null)
		{
			return string.Empty;
		}
		return text.Replace("\\n", "\n");
	}

	public static string ReplaceStr(string str, string word, string replace)
	{
		// An empty word would make string.Replace throw, so the input is returned unchanged in
		// that case as well as for an empty str.
		if (string.IsNullOrEmpty(str) || string.IsNullOrEmpty(word))
		{
			return str;
		}
		return str.Replace(word, replace ?? string.Empty);
	}

	/// <summary>URL などの "{0}" / "[USER_CODE]" をユーザーコードに置き換える</summary>
	public static string ReplaceUserCodeString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return str;
		}
		string userCode = string.Empty;
		// Without a loaded user the code is empty, so both placeholders are removed rather than
		// left in the text.
		if (masterDataManager.Instance != null && masterDataManager.Instance.userDataInfo != null)
		{
			userCode = masterDataManager.Instance.userDataInfo.UserCode;
		}
		// Plain replacement, not string.Format: every "{0}" is replaced, and other braces are left
		// alone.
		return str.Replace("[USER_CODE]", userCode).Replace("{0}", userCode);
	}

	/// <summary>"¥1,200" のような価格文字列から数字と小数点だけを取り出す</summary>
	public static string GetNumberFromString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder();
		foreach (char c in str)
		{
			// "¥1,200" gives "1200"; every dot is kept, so "v1.2.3" gives "1.2.3", and
			// char.IsDigit also accepts non-ASCII decimal digits.
			if (char.IsDigit(c) || c == '.')
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	public static int[] StringToIntArray(string val, char separator)
	{
		if (string.IsNullOrEmpty(val))
		{
			return new int[0];
		}
		string[] parts = val.Split(separator);
		List<int> result = new List<int>();
		foreach (string part in parts)
		{
			int num;
			// Items that fail to parse are dropped, not set to 0, so "1, x,3" split on ',' gives
			// {1, 3} and later positions shift.
			if (int.TryParse(part.Trim(), out num))
			{
				result.Add(num);
			}
		}
		return result.ToArray();
	}

	/// <summary>"1.2.3" を 1 * 10000 + 2 * 100 + 3 のような整数にする (各桁 2 けた)</summary>
	public static int ConvertVerToInteger(string currentVersion)
	{
		if (string.IsNullOrEmpty(currentVersion))
		{
			return 0;
		}
		int result = 0;
		string[] parts = currentVersion.Split('.');
		for (int i = 0; i < 3; i++)
		{
			int num = 0;
			if (i < parts.Length)
			{
				int.TryParse(parts[i], out num);
			}
			// Each part must stay below 100, because a larger part spills into the one above:
			// "1.100.0" gives 20000, the same as "2.0.0". An unparsable part counts as 0.
			result = result * 100 + num;
		}
		return result;
	}

	public static void LocalizeObject(GameObject top, bool modify = false)
	{
		if (top == null)
		{
			return;
		}
		// Inactive children are included because of the true argument.
		foreach (UILabel label in top.GetComponentsInChildren<UILabel>(true))
		{
			if (string.IsNullOrEmpty(label.textKey))
			{
				continue;
			}
			// modify が false なら訳し済みのラベルはそのまま
			if (label.IsLocalized && !modify)
			{
				continue;
			}
			label.text = UIManager.LocalizeKey(label.textKey, label.text);
			// Setting IsLocalized makes later calls skip this label unless modify is true.
			label.IsLocalized = true;
		}
	}

	public static void LocalizeLabel(UILabel target, string stringId, bool needConvert = true)
	{
		if (target == null)
		{
			return;
		}
		string text = UIManager.LocalizeKey(stringId);
		target.text = needConvert ? ReplaceLine(text) : text;
		// Storing the key lets a later LocalizeObject call with modify true translate this label
		// again.
		target.textKey = stringId;
		target.IsLocalized = true;
	}

	public static void SetLocalizeMessage(UILabel label, string key, params object[] args)
	{
		if (label == null)
		{
			return;
		}
		// Arguments are formatted in before the two-character newline sequences are converted.
		label.text = ReplaceLine(Format(UIManager.LocalizeKey(key), args));
	}

	/// <summary>名前のフォント (UIBridgeCode のキャッシュから)</summary>
	public static Font GetFont(string fontName)
	{
		return UIBridgeCode.GetFont(fontName);
	}

	public static void SetLabelFont(UILabel target, string fontName)
	{
		if (target == null)
		{
			return;
		}
		Font font = GetFont(fontName);
		// An unknown font name leaves the label's current font in place.
		if (font != null)
		{
			target.trueTypeFont = font;
		}
	}

	/// <summary>文字を interval 秒ごとに 1 文字ずつ出す。condition が false なら一度に出す。</summary>
	public static void TypeWriter(UILabel target, string text, float interval, bool condition, Action func)
	{
		if (target == null)
		{
			return;
		}
		// The whole text is set at once, and func is called immediately, when typing is off, the
		// interval is not positive, the text is empty, or the label is inactive, since a coroutine
		// cannot start on an inactive object.
		if (!condition || interval <= 0f || string.IsNullOrEmpty(text) || !target.gameObject.activeInHierarchy)
		{
			target.text = text ?? string.Empty;
			if (func != null)
			{
				func();
			}
			return;
		}
		// The coroutine runs on the label itself, so deactivating or destroying the label stops
		// it, and func is then never called.
		target.StartCoroutine(TypeWriterCoroutine(target, text, interval, func));
	}

	private static IEnumerator TypeWriterCoroutine(UILabel target, string text, float interval, Action func)
	{
		// Shows 1 to n characters and waits after each one, the last included, so "abc" at 0.1 s
		// ends and calls func after about 0.3 s.
		for (int i = 1; i <= text.Length; i++)
		{
			target.text = text.Substring(0, i);
			yield return new WaitForSeconds(interval);
		}
		if (func != null)
		{
			func();
		}
	}
	#endregion

	#region sprite / texture / widget
	public static void SetSprite(UISprite sprite, string spriteName)
	{
		if (sprite == null)
		{
			return;
		}
		sprite.spriteName = spriteName;
	}

	public static void SetSprite(GameObject obj, string spriteName)
	{
		if (obj == null)
		{
			return;
		}
		SetSprite(obj.GetComponent<UISprite>(), spriteName);
	}

	public static void UISprite_SetSprite(GameObject sprite, string spriteName)
	{
		SetSprite(sprite, spriteName);
	}

	public static string UISprite_GetSprite(GameObject sprite)
	{
		UISprite spr = GetComponent<UISprite>(sprite);
		return spr == null ? null : spr.spriteName;
	}

	public static void UISprite_SetAtlasByName(GameObject obj, string atlasName)
	{
		UISprite spr = GetComponent<UISprite>(obj);
		if (spr != null)
		{
			spr.SetAtlasByName(atlasName);
		}
	}

	public static void UISprite_SetFillType(GameObject sprite, int fillType)
	{
		UISprite spr = GetComponent<UISprite>(sprite);
		if (spr != null)
		{
			// The int is cast straight to UIBasicSprite.Type, so callers must pass that enum's
			// numeric value; the same holds for the pivot, overflow and alignment setters below.
			spr.type = (UIBasicSprite.Type)fillType;
		}
	}

	public static void UITexture_AddTexture(GameObject target)
	{
		if (target != null && target.GetComponent<UITexture>() == null)
		{
			target.AddComponent<UITexture>();
		}
	}

	public static void UITexture_SetTexture(GameObject target, Texture tex)
	{
		UITexture_SetTexture(GetComponent<UITexture>(target), tex);
	}

	public static void UITexture_SetTexture(UITexture texture, Texture tex)
	{
		if (texture != null)
		{
			texture.mainTexture = tex;
		}
	}

	public static string UITexture_GetTextureName(GameObject target)
	{
		UITexture texture = GetComponent<UITexture>(target);
		if (texture == null || texture.mainTexture == null)
		{
			return null;
		}
		return texture.mainTexture.name;
	}

	public static void UITexture_SetSubTexture(GameObject target, Texture tex)
	{
		UITexture texture = GetComponent<UITexture>(target);
		if (texture != null)
		{
			texture.subTexture = tex;
		}
	}

	public static void UITexture_SetMaterial(GameObject target, Material mat)
	{
		UITexture texture = GetComponent<UITexture>(target);
		if (texture != null)
		{
			texture.material = mat;
		}
	}

	public static void UITexture_SetShader(GameObject target, Shader shader)
	{
		UITexture texture = GetComponent<UITexture>(target);
		if (texture != null)
		{
			texture.shader = shader;
		}
	}

	public static void UITexture_SetShaderByName(GameObject target, string name)
	{
		// An unknown name makes Shader.Find return null, and that null is what gets assigned.
		UITexture_SetShader(target, Shader.Find(name));
	}

	public static void UITexture_SetUVRect(GameObject target, float x, float y, float w, float h)
	{
		UITexture texture = GetComponent<UITexture>(target);
		if (texture != null)
		{
			texture.uvRect = new Rect(x, y, w, h);
		}
	}

	public static int UIPanel_GetDepth(GameObject top)
	{
		UIPanel panel = GetComponent<UIPanel>(top);
		return panel == null ? 0 : panel.depth;
	}

	public static void UIPanel_SetDepth(GameObject top, int newDepth)
	{
		UIPanel panel = GetComponent<UIPanel>(top);
		if (panel != null)
		{
			panel.depth = newDepth;
		}
	}

	public static int UIPanel_GetNextUnusedDepth()
	{
		return UIPanel.nextUnusedDepth;
	}

	public static void UIWidget_AddWidget(GameObject top)
	{
		if (top != null && top.GetComponent<UIWidget>() == null)
		{
			top.AddComponent<UIWidget>();
		}
	}

	public static void UIWidget_SetPivot(GameObject top, int pivot)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		if (widget != null)
		{
			widget.pivot = (UIWidget.Pivot)pivot;
		}
	}

	public static void UIWidget_SetHeight(GameObject top, int height)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		if (widget != null)
		{
			widget.height = height;
		}
	}

	public static int UIWidget_GetHeight(GameObject top)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		return widget == null ? 0 : widget.height;
	}

	public static void UIWidget_SetWidth(GameObject top, int width)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		if (widget != null)
		{
			widget.width = width;
		}
	}

	public static int UIWidget_GetWidth(GameObject top)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		return widget == null ? 0 : widget.width;
	}

	public static void UIWidget_SetDepth(GameObject top, int depth)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		if (widget != null)
		{
			widget.depth = depth;
		}
	}

	/// <summary>ウィジェットの depth。ウィジェットが無いときは force を返す。</summary>
	public static int UIWidget_GetDepth(GameObject top, int force)
	{
		UIWidget widget = GetComponent<UIWidget>(top);
		return widget == null ? force : widget.depth;
	}

	public static void UILabel_AddLabel(GameObject top)
	{
		if (top != null && top.GetComponent<UILabel>() == null)
		{
			top.AddComponent<UILabel>();
		}
	}

	public static void UILabel_SetText(GameObject label, string text)
	{
		SetText(label, text);
	}

	public static void UILabel_SetText(UILabel label, string text)
	{
		SetText(label, text);
	}

	public static string UILabel_GetText(GameObject label)
	{
		UILabel lbl = GetComponent<UILabel>(label);
		return lbl == null ? null : lbl.text;
	}

	public static void UILabel_SetFontSize(GameObject label, int size)
	{
		UILabel lbl = GetComponent<UILabel>(label);
		if (lbl != null)
		{
			lbl.fontSize = size;
		}
	}

	public static void UILabel_SetOverflowMethod(GameObject target, int method)
	{
		UILabel lbl = GetComponent<UILabel>(target);
		if (lbl != null)
		{
			lbl.overflowMethod = (UILabel.Overflow)method;
		}
	}

	public static void UILabel_SetAlignment(GameObject target, int alignment)
	{
		UILabel lbl = GetComponent<UILabel>(target);
		if (lbl != null)
		{
			lbl.alignment = (NGUIText.Alignment)alignment;
		}
	}

	public static void UILabel_SetSpacingX(GameObject target, int spacingX)
	{
		UILabel lbl = GetComponent<UILabel>(target);
		if (lbl != null)
		{
			lbl.spacingX = spacingX;
		}
	}

	public static void UILabel_SetSpacingY(GameObject target, int spacingY)
	{
		UILabel lbl = GetComponent<UILabel>(target);
		if (lbl != null)
		{
			lbl.spacingY = spacingY;
		}
	}

	public static void UILabel_SetMaxLines(GameObject target, int num)
	{
		UILabel lbl = GetComponent<UILabel>(target);
		if (lbl != null)
		{
			lbl.maxLineCount = num;
		}
	}

	public static void UILabel_SetColor(GameObject target, byte r, byte g, byte b, byte a)
	{
		UILabel lbl = GetComponent<UILabel>(target);
		if (lbl != null)
		{
			// Channels are 0 to 255, e.g. (255, 0, 0, 128) is half-transparent red.
			lbl.color = new Color32(r, g, b, a);
		}
	}

	public static void UIWindow_SetCloseOnOutsideTouch(GameObject target, bool flag)
	{
		UIWindow window = GetComponent<UIWindow>(target);
		if (window != null)
		{
			window.CloseOnOutsideTouch = flag;
		}
	}

	public static void UIWindow_SetUseBackButton(GameObject target, bool use)
	{
		UIWindow window = GetComponent<UIWindow>(target);
		if (window != null)
		{
			window.IsUseOnBack = use;
		}
	}

	public static CpLuaSandbox UIBase_GetSandbox(GameObject target)
	{
		UIBase ui = GetComponent<UIBase>(target);
		return ui == null ? null : ui.GetSandBox();
	}

	/// <summary>isProxyProcessed なら閉じるアニメーションを待たずに閉じる</summary>
	public static void UIBase_Hide(GameObject target, bool isProxyProcessed)
	{
		UIBase ui = GetComponent<UIBase>(target);
		if (ui == null)
		{
			return;
		}
		if (isProxyProcessed)
		{
			ui.HideImmediately();
		}
		else
		{
			ui.Hide();
		}
	}

	public static void UIBase_UseHeader(GameObject target, bool use)
	{
		UIBase ui = GetComponent<UIBase>(target);
		if (ui != null)
		{
			ui.UseHeader = use;
		}
	}

	public static void UIBase_SetModalUseBackground(GameObject target, bool use)
	{
		UIBase ui = GetComponent<UIBase>(target);
		if (ui != null)
		{
			ui.ModalUseBackground = use;
		}
	}

	public static void UIBase_SetKeepCached(GameObject target, bool keepCached)
	{
		UIBase ui = GetComponent<UIBase>(target);
		if (ui != null)
		{
			ui.KeepCached = keepCached;
		}
	}

	public static void UIBase_SetPanelDepthByParent(GameObject target, GameObject parent, int indexDepth)
	{
		UIBase ui = GetComponent<UIBase>(target);
		UIPanel panel = GetComponent<UIPanel>(parent);
		if (ui != null && panel != null)
		{
			ui.SetPanelDepthByParent(panel, indexDepth);
		}
	}

	public static void UIBase_StartLuaUpdate(GameObject target)
	{
		UIBase ui = GetComponent<UIBase>(target);
		if (ui != null)
		{
			ui.StartLuaUpdate();
		}
	}

	public static void UIBase_StopLuaUpdate(GameObject target)
	{
		UIBase ui = GetComponent<UIBase>(target);
		if (ui != null)
		{
			ui.StopLuaUpdate();
		}
	}

	/// <summary>UI に渡されたパラメータを Lua のテーブルとして返す (写し)</summary>
	public static DictionaryTable UIBase_GetData(GameObject obj)
	{
		DictionaryTable table = new DictionaryTable();
		UIBase ui = GetComponent<UIBase>(obj);
		if (ui != null && ui.GetData() != null)
		{
			// Keys and values are written into a new table, so adding or removing keys in it
			// leaves the UI's own dictionary unchanged; a missing UI or missing data gives an
			// empty table.
			foreach (KeyValuePair<string, object> pair in ui.GetData())
			{
				table[pair.Key] = pair.Value;
			}
		}
		return table;
	}

	/// <summary>ボタンが押されたら myself の Lua 関数 method を呼ぶ。flg なら一度だけ。</summary>
	public static void UIButton_AddOnClickLuaCallback(GameObject target, GameObject myself, string method, bool flg)
	{
		UIButton button = GetComponent<UIButton>(target);
		UIBase ui = GetComponent<UIBase>(myself);
		// Nothing is added unless target has a UIButton and myself has a UIBase.
		if (button == null || ui == null)
		{
			return;
		}
		// added is declared before the Add call so that the delegate can capture it and later
		// remove its own entry.
		EventDelegate added = null;
		added = EventDelegate.Add(button.onClick, delegate
		{
			// flg なら一度呼んだら外す
			if (flg)
			{
				// The one-shot handler is removed before the Lua method runs.
				button.onClick.Remove(added);
			}
			ui.OnCallbackToLua(method);
		});
	}

	/// <summary>sw が true ならボタンを押せなくする (UIButton があればその無効表示も使う)</summary>
	public static void SetDisableButton(GameObject target, bool sw)
	{
		if (target == null)
		{
			return;
		}
		UIButton button = target.GetComponent<UIButton>();
		if (button != null)
		{
			// Both the button state and the collider are switched, so an object with only a
			// collider is still blocked from touches.
			button.isEnabled = !sw;
		}
		Collider collider = target.GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = !sw;
		}
	}

	/// <summary>
	/// ボタンを無効にし、needGray ならグレーにし、子のラベルを alpha の透明度にする。
	/// shadowOff なら無効の間ラベルの影を消す。value が false なら全部元に戻す。
	/// </summary>
	public static void SetDisableButtonWithLabel(GameObject target, bool value = true, bool needGray = true, float alpha = 0.5f, bool shadowOff = true)
	{
		if (target == null)
		{
			return;
		}
		bool sw = value;
		SetDisableButton(target, sw);
		// Graying runs when disabling with needGray, and always when enabling, so a false call
		// restores colors saved by any earlier gray call; _interactable is false because the
		// button was already switched above.
		if (needGray || !sw)
		{
			SetGray(target, sw, false, true);
		}
		foreach (UILabel label in target.GetComponentsInChildren<UILabel>(true))
		{
			// Every child label gets the new alpha, e.g. 0.5 while disabled and back to 1
			// afterwards, whatever alpha it had before.
			label.alpha = sw ? alpha : 1f;
			if (sw && shadowOff)
			{
				// The effect is saved only once per label, so repeated disable calls keep the
				// original effect rather than None.
				if (!s_labelEffects.ContainsKey(label))
				{
					s_labelEffects[label] = label.effectStyle;
				}
				label.effectStyle = UILabel.Effect.None;
			}
			else if (!sw && s_labelEffects.ContainsKey(label))
			{
				// The saved effect is restored and forgotten; labels disabled with shadowOff false
				// have no entry and keep their effect.
				label.effectStyle = s_labelEffects[label];
				s_labelEffects.Remove(label);
			}
		}
	}

	/// <summary>
	/// Both maps are keyed by component and keep their entries, and references to those components,
	/// until the matching restore call.
	/// </summary>
	private static readonly Dictionary<UILabel, UILabel.Effect> s_labelEffects = new Dictionary<UILabel, UILabel.Effect>();
	private static readonly Dictionary<UIWidget, Color> s_grayColors = new Dictionary<UIWidget, Color>();

	/// <summary>
	/// gray が true なら target 以下のウィジェットをグレーに、false なら元の色に戻す。
	/// _interactable なら押せる状態も合わせて切り替える。_saturation が false のときは彩度を残して暗くする。
	/// </summary>
	public static void SetGray(GameObject target, bool gray, bool _interactable = true, bool _saturation = true)
	{
		if (target == null)
		{
			return;
		}
		bool sw = gray;
		foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>(true))
		{
			if (sw)
			{
				// The original color is saved once per widget, so graying twice still restores the
				// true original color.
				if (!s_grayColors.ContainsKey(widget))
				{
					s_grayColors[widget] = widget.color;
				}
				Color original = s_grayColors[widget];
				Color grayColor;
				if (_saturation)
				{
					// This is weighted brightness, halved: pure white gives 0.5 gray, and pure red
					// gives about 0.15.
					float l = (original.r * 0.299f + original.g * 0.587f + original.b * 0.114f) * 0.5f;
					grayColor = new Color(l, l, l, original.a);
				}
				else
				{
					// Each channel is halved and the hue kept, so (1, 0.4, 0) becomes (0.5, 0.2,
					// 0).
					grayColor = new Color(original.r * 0.5f, original.g * 0.5f, original.b * 0.5f, original.a);
				}
				widget.color = grayColor;
			}
			else if (s_grayColors.ContainsKey(widget))
			{
				// Only widgets grayed earlier are touched; the others keep their current color.
				widget.color = s_grayColors[widget];
				s_grayColors.Remove(widget);
			}
		}
		// With the default _interactable, graying also disables the button and collider, and
		// ungraying enables them again.
		if (_interactable)
		{
			SetDisableButton(target, sw);
		}
	}

	public static void AllChildColorChange(GameObject top, Color32 color)
	{
		if (top == null)
		{
			return;
		}
		foreach (UIWidget widget in top.GetComponentsInChildren<UIWidget>(true))
		{
			// Colors are overwritten without touching s_grayColors, so a later SetGray false still
			// restores the color saved before this call.
			widget.color = color;
		}
	}

	/// <summary>stays が false ならローカルの位置・回転・拡大を保ったまま親を替える</summary>
	public static void SetParent(Transform child, Transform parent, bool stays = false)
	{
		if (child == null)
		{
			return;
		}
		if (stays)
		{
			// The parent setter keeps the world transform, so the local values change to match the
			// new parent.
			child.parent = parent;
			return;
		}
		// The local values are saved before reparenting and written back afterwards, because the
		// parent setter alone would change them.
		Vector3 position = child.localPosition;
		Quaternion rotation = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	public static void RecursiveLayerChange(Transform trans, int layer)
	{
		if (trans == null)
		{
			return;
		}
		trans.gameObject.layer = layer;
		// Recurses through every descendant, whether active or not.
		for (int i = 0; i < trans.childCount; i++)
		{
			RecursiveLayerChange(trans.GetChild(i), layer);
		}
	}

	/// <summary>parent 以下のパネルの depth を、元の並びを保ったまま baseDepth から振り直す</summary>
	public static void SetBaseDepth(GameObject parent, int baseDepth)
	{
		if (parent == null)
		{
			return;
		}
		// Inactive panels are included.
		UIPanel[] panels = parent.GetComponentsInChildren<UIPanel>(true);
		if (panels.Length == 0)
		{
			return;
		}
		int min = int.MaxValue;
		foreach (UIPanel panel in panels)
		{
			min = Math.Min(min, panel.depth);
		}
		foreach (UIPanel panel in panels)
		{
			// All depths shift by the same amount: {5, 7, 10} with baseDepth 100 become {100, 102,
			// 105}.
			panel.depth = panel.depth - min + baseDepth;
		}
	}

	private const float FADE_DURATION = 0.3f;

	/// <summary>表示してフェードインさせる</summary>
	public static void SetActiveFade(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		UIWidget widget = target.GetComponent<UIWidget>();
		if (widget != null)
		{
			// Alpha is zeroed before activation, so the first visible frame does not flash at full
			// opacity.
			widget.alpha = 0f;
		}
		target.SetActive(true);
		TweenAlpha.Begin(target, FADE_DURATION, 1f);
	}

	public static void ResetTween(GameObject top)
	{
		if (top == null)
		{
			return;
		}
		foreach (UITweener tween in top.GetComponentsInChildren<UITweener>(true))
		{
			tween.ResetToBeginning();
		}
	}

	/// <summary>alpha を 1 と to の間で duration 秒ごとに往復させる (オブジェクトが消えるまで)</summary>
	public static void Blink(UIWidget widget, float to, float duration)
	{
		if (widget == null)
		{
			return;
		}
		// The single widget is wrapped in a new list and handled by the list overload.
		Blink(new List<UIWidget> { widget }, to, duration);
	}

	public static void Blink(List<UIWidget> widgets, float to, float duration)
	{
		// Only the first widget is checked and runs the coroutine, so it must be active; the loop
		// ends only when that widget's object is disabled or destroyed.
		if (widgets == null || widgets.Count == 0 || widgets[0] == null || !widgets[0].gameObject.activeInHierarchy)
		{
			return;
		}
		widgets[0].StartCoroutine(BlinkCoroutine(widgets, to, duration));
	}

	private static IEnumerator BlinkCoroutine(List<UIWidget> widgets, float to, float duration)
	{
		float timer = 0f;
		while (true)
		{
			timer += Time.deltaTime;
			// 0 → 1 → 0 の三角波
			float phase = duration <= 0f ? 1f : (timer / duration) % 2f;
			float t = phase <= 1f ? phase : 2f - phase;
			// With duration 1 and to 0.2, alpha is 0.6 at 0.5 s, 0.2 at 1 s, 0.6 again at 1.5 s
			// and 1 at 2 s; a duration of 0 or less pins alpha at to.
			float alpha = Mathf.Lerp(1f, to, t);
			foreach (UIWidget widget in widgets)
			{
				if (widget != null)
				{
					widget.alpha = alpha;
				}
			}
			yield return null;
		}
	}

	/// <summary>delay 秒後に action を呼ぶ (UIManager のコルーチンで待つ)</summary>
	public static void DelayAction(float delay, Action action)
	{
		if (action == null)
		{
			return;
		}
		// Without UIManager.Internal the action runs at once, synchronously, and the delay is
		// ignored.
		if (UIManager.Internal == null)
		{
			action();
			return;
		}
		// The coroutine runs on UIManager's object, so it does not stop with the caller's objects;
		// WaitForSeconds counts scaled time.
		UIManager.Internal.StartCoroutine(DelayActionCoroutine(delay, action));
	}

	private static IEnumerator DelayActionCoroutine(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	public static float[] Color_ToArray(Color color)
	{
		return new float[] { color.r, color.g, color.b, color.a };
	}

	public static int[] Color32_ToArray(Color32 color)
	{
		return new int[] { color.r, color.g, color.b, color.a };
	}
	#endregion

	#region screen
	public static int ScreenWidth { get { return Screen.width; } }
	public static int ScreenHeight { get { return Screen.height; } }

	/// <summary>NGUI 座標での画面幅 (UIRoot の基準サイズに画面の縦横比を合わせたもの)</summary>
	public static int NGUIWidth { get { return GetNGUIWidth(); } }
	public static int NGUIHeight { get { return GetNGUIHeight(); } }

	/// <summary>
	/// Null until UIManager.Internal exists, and the NGUI size helpers then fall back to pixel
	/// sizes.
	/// </summary>
	private static UIRoot Root
	{
		get { return UIManager.Internal == null ? null : UIManager.Internal.Root; }
	}

	public static int GetNGUIWidth()
	{
		UIRoot root = Root;
		// With no root, or a zero screen height, the raw pixel size is returned.
		if (root == null || ScreenHeight <= 0)
		{
			return ScreenWidth;
		}
		float screenAspect = (float)ScreenWidth / ScreenHeight;
		float rootAspect = (float)root.manualWidth / root.manualHeight;
		// 画面が基準より横長なら高さが基準、縦長なら幅が基準
		if (screenAspect >= rootAspect)
		{
			// Root 1334x750 on a 2436x1125 screen: the aspect 2.165 is at least 1.779, so the
			// width becomes round(750 × 2.165) = 1624 and the height stays 750.
			return Mathf.RoundToInt(root.manualHeight * screenAspect);
		}
		return root.manualWidth;
	}

	public static int GetNGUIHeight()
	{
		UIRoot root = Root;
		if (root == null || ScreenHeight <= 0)
		{
			return ScreenHeight;
		}
		float screenAspect = (float)ScreenWidth / ScreenHeight;
		float rootAspect = (float)root.manualWidth / root.manualHeight;
		if (screenAspect >= rootAspect)
		{
			return root.manualHeight;
		}
		// Root 750x1334 on a 1125x2436 screen: the aspect 0.462 is below 0.562, so the width stays
		// 750 and the height becomes round(750 / 0.462) = 1624.
		return Mathf.RoundToInt(root.manualWidth / screenAspect);
	}

	/// <summary>{ x, y, 幅, 高さ } (ピクセル)</summary>
	public static float[] getScreenRectArray()
	{
		return new float[] { 0f, 0f, ScreenWidth, ScreenHeight };
	}

	/// <summary>UIRoot の基準サイズに対する表示範囲のずれ { 横, 縦 } (NGUI 座標、片側分)</summary>
	public static float[] GetActiveOffsetArray(UIRoot root)
	{
		if (root == null)
		{
			return new float[] { 0f, 0f };
		}
		// Half the extra space on each axis: an NGUI width of 1624 with manualWidth 1334 gives an
		// x offset of 145.
		return new float[] { (GetNGUIWidth() - root.manualWidth) * 0.5f, (GetNGUIHeight() - root.manualHeight) * 0.5f };
	}

	private const int MAX_RESOLUTION_SHORT_SIDE = 1080;

	/// <summary>解像度の短辺を MAX_RESOLUTION_SHORT_SIDE までに抑える</summary>
	public static void clampResolution()
	{
		int shortSide = Math.Min(ScreenWidth, ScreenHeight);
		if (shortSide <= MAX_RESOLUTION_SHORT_SIDE)
		{
			return;
		}
		// Both sides scale by the same factor to keep the aspect, so 2560x1440 becomes 1920x1080;
		// the true argument requests full screen.
		float scale = (float)MAX_RESOLUTION_SHORT_SIDE / shortSide;
		Screen.SetResolution(Mathf.RoundToInt(ScreenWidth * scale), Mathf.RoundToInt(ScreenHeight * scale), true);
	}

	private static int FrameRateOf(eFrameRateType type)
	{
		switch (type)
		{
		case eFrameRateType.SUPER_LOW:
			return 10;
		case eFrameRateType.LOW:
			return 20;
		case eFrameRateType.MEDIUM:
			return 24;
		case eFrameRateType.HIGH:
			return 30;
		default:
			// -1 as targetFrameRate leaves the rate to the platform default.
			return -1;
		}
	}

	/// <summary>
	/// フレームレートを変える。上限は maximumFrameRate (省電力設定)。
	/// menuRate はメニュー用の値で、ゲーム中の値より高くはしない。
	/// </summary>
	public static void changeFrameRate(eFrameRateType gamePlayRate, eFrameRateType menuRate)
	{
		int rate = FrameRateOf(gamePlayRate);
		int max = FrameRateOf(maximumFrameRate);
		// The rate is clamped to the cap: HIGH (30) under a MEDIUM cap gives 24, and FLEXIBLE also
		// gets the cap; with a FLEXIBLE cap (-1) nothing is clamped.
		if (max > 0 && (rate <= 0 || rate > max))
		{
			rate = max;
		}
		Application.targetFrameRate = rate;
	}

	public static bool IsAndroid()
	{
		return DeviceBridge.Device == DeviceBridge.DEVICE.ANDROID;
	}

	public static bool IsIos()
	{
		return DeviceBridge.Device == DeviceBridge.DEVICE.IOS;
	}

	public static bool isNetworkDead()
	{
		return Application.internetReachability == NetworkReachability.NotReachable;
	}

	public static void CopyClipBoard(string txt)
	{
		GUIUtility.systemCopyBuffer = txt ?? string.Empty;
	}

	/// <summary>購入の確認が出ているか (PopupBuyConfirm、PopupQuickBuy、PopupPurchaseConfirm)</summary>
	public static bool IsPurchasePopupActive()
	{
		return UIManager.GetWindowLike("PopupBuyConfirm") != null
			|| UIManager.GetWindowLike("PopupQuickBuy") != null
			|| UIManager.GetWindowLike("PopupPurchase") != null;
	}
	#endregion

	#region math / easing
	public static double Round(float value, int digit)
	{
		// AwayFromZero makes 2.5 round to 3 and -2.5 to -3, where the default rounding would give
		// 2 and -2.
		return Math.Round((double)value, digit, MidpointRounding.AwayFromZero);
	}

	public static float Floor(float value, int digit)
	{
		double scale = Math.Pow(10, digit);
		// Floors toward negative infinity at the given digit: Floor(1.239f, 2) is 1.23 and
		// Floor(-1.231f, 2) is -1.24.
		return (float)(Math.Floor(value * scale) / scale);
	}

	public static float Ease(Easing easing, float start, float end, float value)
	{
		// The Back curves take progress outside 0 to 1, so results can pass beyond start or end.
		return start + (end - start) * Ease_progress(easing, value);
	}

	public static Vector3 Ease(Easing easing, Vector3 start, Vector3 end, float value)
	{
		return start + (end - start) * Ease_progress(easing, value);
	}

	public static float Ease_float(Easing easing, float start, float end, float pos)
	{
		return Ease(easing, start, end, pos);
	}

	public static float Ease_vector(Easing easing, float start, float end, float pos)
	{
		return Ease(easing, start, end, pos);
	}

	/// <summary>0..1 の進み具合をイージング後の値にする</summary>
	public static float Ease_progress(Easing easing, float t)
	{
		// s sets how far the Back curves overshoot: EaseInBack dips below 0 early on, and
		// EaseOutBack rises above 1 before settling.
		const float s = 1.70158f;
		switch (easing)
		{
		case Easing.EaseInQuad:
		case Easing.QuadIn:
			return t * t;
		case Easing.EaseOutQuad:
			return -t * (t - 2f);
		case Easing.EaseInOutQuad:
			// At t = 0.25 this gives 0.125 and at t = 0.75 it gives 0.875; both halves meet at
			// 0.5.
			return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		case Easing.EaseInCubic:
			return t * t * t;
		case Easing.EaseOutCubic:
		{
			float u = t - 1f;
			return u * u * u + 1f;
		}
		case Easing.EaseInOutCubic:
			return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
		case Easing.EaseInExpo:
			// The guard returns exactly 0, since the formula alone would leave 2^-10, about 0.001,
			// at t = 0.
			return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		case Easing.EaseOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case Easing.EaseInOutExpo:
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
		case Easing.EaseInBack:
			return t * t * ((s + 1f) * t - s);
		case Easing.EaseOutBack:
		{
			float u = t - 1f;
			return u * u * ((s + 1f) * u + s) + 1f;
		}
		case Easing.EaseInOutBack:
		{
			float s2 = s * 1.525f;
			float u = t * 2f;
			if (u < 1f)
			{
				return 0.5f * (u * u * ((s2 + 1f) * u - s2));
			}
			u -= 2f;
			return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
		}
		case Easing.SineInOut:
			// Gives 0 at t = 0, 0.5 at t = 0.5 and 1 at t = 1.
			return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
		default:
			// Linear and any unlisted value return t unchanged.
			return t;
		}
	}
	#endregion

	#region time
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>端末の時計での現在 UTC (UNIX 秒)</summary>
	public static double DeviceUtcNowTimeDouble
	{
		// Follows the device clock, so changing the device time changes this value.
		get { return (DateTime.UtcNow - UNIX_EPOCH).TotalSeconds; }
	}

	/// <summary>
	/// サーバ時刻での現在 UTC (UNIX 秒)。ログイン時に記録したサーバ時刻と端末時刻の差を端末の時計に足す。
	/// ログイン前は端末の時計。
	/// </summary>
	public static double UtcNowTimeDouble
	{
		get
		{
			double device = DeviceUtcNowTimeDouble;
			masterDataManager mdm = masterDataManager.Instance;
			if (mdm == null || mdm.ServerUnixTime <= 0)
			{
				return device;
			}
			// Adds the device time elapsed since login to the server time recorded at login:
			// server 1000, device 900 at login and device 960 now give 1060.
			return mdm.ServerUnixTime + (device - mdm.DeviceUnixTime);
		}
	}

	/// <summary>
	/// The cast drops the fractional seconds.
	/// </summary>
	public static int UtcNowTime { get { return (int)UtcNowTimeDouble; } }

	public static DateTime UtcNowDateTime { get { return ConvertUnixTimeToUtcDateTime(UtcNowTimeDouble); } }

	public static DateTime LocalNowDateTime { get { return ConvertUnixTimeToLocalDateTime(UtcNowTimeDouble); } }

	public static DateTime ConvertUnixTimeToUtcDateTime(double unixTime)
	{
		// AddSeconds keeps the epoch's Utc kind, so the result has Kind Utc.
		return UNIX_EPOCH.AddSeconds(unixTime);
	}

	public static DateTime ConvertUnixTimeToLocalDateTime(double unixTime)
	{
		return GlobalTime.GetLocalDateFromUnixTimestamp(unixTime);
	}

	public static int ConvertDateTimeToUnixTime(DateTime dateTime)
	{
		// ToUniversalTime treats an Unspecified kind as local time, and the cast drops fractional
		// seconds.
		return (int)(dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	/// <summary>fixTime (UNIX 秒) までの残り秒数。過ぎていれば負の値。</summary>
	public static int CalcRemainingSec(long fixTime)
	{
		// The current time comes from UtcNowTime in whole seconds, and the long difference is cast
		// to int.
		return (int)(fixTime - UtcNowTime);
	}

	public static double CalcRemainingSecDouble(double fixTime)
	{
		return fixTime - UtcNowTimeDouble;
	}

	public static string CalcRemainingSecString(long fixTime)
	{
		return ConvertRemainingSecToString(CalcRemainingSec(fixTime));
	}

	public static string CalcRemainingSecStringShort(long fixTime)
	{
		return ConvertRemainingSecToStringShort(CalcRemainingSec(fixTime));
	}

	public static string CalcRemainingSecFormatString(long fixTime, string formatString)
	{
		return ConvertRemainingSecToFormatString(CalcRemainingSec(fixTime), formatString);
	}

	/// <summary>残り秒数を上の 2 単位で表す: "2日3時間"、"3時間4分"、"4分5秒"。負は 0 秒。</summary>
	public static string ConvertRemainingSecToString(int remainingSec)
	{
		int sec = Math.Max(0, remainingSec);
		// 93784 s is 1 day, 2 h, 3 min and 4 s and shows as days and hours; 3725 s shows as 1 h 2
		// min; lower units are dropped, not rounded.
		int days = sec / 86400;
		int hours = sec % 86400 / 3600;
		int minutes = sec % 3600 / 60;
		int seconds = sec % 60;
		if (days > 0)
		{
			return Format(UIManager.LocalizeKey("REMAINING_TIME_DAY_HOUR", "{0}日{1}時間"), days, hours);
		}
		if (hours > 0)
		{
			return Format(UIManager.LocalizeKey("REMAINING_TIME_HOUR_MIN", "{0}時間{1}分"), hours, minutes);
		}
		return Format(UIManager.LocalizeKey("REMAINING_TIME_MIN_SEC", "{0}分{1}秒"), minutes, seconds);
	}

	/// <summary>残り秒数を一番上の単位だけで表す: "2日"、"3時間"、"4分"、"5秒"</summary>
	public static string ConvertRemainingSecToStringShort(int remainingSec)
	{
		return GetTimeStringShort(remainingSec, false);
	}

	/// <summary>一番上の単位だけの表記。isCeil なら下の単位を切り上げる (残り 1 時間 1 分は "2時間")。</summary>
	public static string GetTimeStringShort(int remainingSec, bool isCeil)
	{
		int sec = Math.Max(0, remainingSec);
		if (sec >= 86400)
		{
			// 90000 s shows as 1 day without isCeil and 2 days with it; exactly 86400 s shows 1
			// day either way.
			return Format(UIManager.LocalizeKey("LIMITATION_DAYS", "{0}日"), isCeil ? (sec + 86399) / 86400 : sec / 86400);
		}
		if (sec >= 3600)
		{
			return Format(UIManager.LocalizeKey("REMAINING_TIME_HOUR", "{0}時間"), isCeil ? (sec + 3599) / 3600 : sec / 3600);
		}
		if (sec >= 60)
		{
			return Format(UIManager.LocalizeKey("REMAINING_TIME_MIN", "{0}分"), isCeil ? (sec + 59) / 60 : sec / 60);
		}
		// Under a minute the seconds are shown as they are, after negatives were clamped to 0.
		return Format(UIManager.LocalizeKey("REMAINING_TIME_SEC", "{0}秒"), sec);
	}

	/// <summary>"HH:MM:SS" (時間は 24 を超えてもそのまま)</summary>
	public static string ConvertRemainingSecToStringDigital(int remainingSec)
	{
		int sec = Math.Max(0, remainingSec);
		// 90061 s gives "25:01:01"; D2 pads but never cuts, so 100 hours shows as 100.
		return string.Format("{0:D2}:{1:D2}:{2:D2}", sec / 3600, sec % 3600 / 60, sec % 60);
	}

	/// <summary>残り秒数を DateTime の書式 ("HH:mm:ss"、"mm:ss.ff" など) で表す。負は 0。</summary>
	public static string ConvertRemainingSecToFormatString(double remainingSec, string formatString)
	{
		// Counts from DateTime tick 0, so larger units wrap: for 25 hours "HH" shows 01 and "dd"
		// shows 02, since day 1 is zero elapsed; "ff" keeps the fractional seconds.
		DateTime time = new DateTime(0).AddSeconds(Math.Max(0.0, remainingSec));
		return time.ToString(formatString, CultureInfo.InvariantCulture);
	}
	#endregion

	#region master data / information
	/// <summary>定数マスタの値。無ければ defaultValue。</summary>
	public static int GetConstantNumber(string type, int defaultValue = 0)
	{
		ConstantNumberTable.ConstantNumberData data = MasterDataAssets.GetConstantNumber(type);
		return data == null ? defaultValue : data.Value;
	}

	private static int FindInformationIndex(int infoId)
	{
		masterDataManager mdm = masterDataManager.Instance;
		if (mdm == null || mdm.userEtcData == null || mdm.userEtcData.informationListItems == null)
		{
			return -1;
		}
		informationListItem[] items = mdm.userEtcData.informationListItems;
		for (int i = 0; i < items.Length; i++)
		{
			// Null items are skipped and the first match wins.
			if (items[i] != null && items[i].InformationId == infoId)
			{
				return i;
			}
		}
		return -1;
	}

	public static bool HasInformation(int infoId)
	{
		return FindInformationIndex(infoId) >= 0;
	}

	public static informationListItem GetInformation(int infoId)
	{
		int index = FindInformationIndex(infoId);
		return index < 0 ? null : masterDataManager.Instance.userEtcData.informationListItems[index];
	}

	/// <summary>お知らせ infoId を PopupNewsInfo で開く。optional の中身はそのまま渡す。</summary>
	public static void OpenInformationWindow(int infoId, Dictionary<string, object> optional)
	{
		int index = FindInformationIndex(infoId);
		if (index < 0)
		{
			Debug.LogWarning("OpenInformationWindow: no information " + infoId);
			return;
		}
		// optional is copied, so the caller's dictionary is not changed; "index" always overwrites
		// any value the caller passed under that key.
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (optional != null)
		{
			foreach (KeyValuePair<string, object> pair in optional)
			{
				data[pair.Key] = pair.Value;
			}
		}
		data["index"] = index;
		if (!data.ContainsKey("CheckOpen"))
		{
			// A do-nothing CheckOpen is supplied when the caller gives none, so the popup always
			// receives one.
			data["CheckOpen"] = new Action(() => { });
		}
		UIManager.ShowModal("PopupNewsInfo", data, null, false);
	}

	/// <summary>
	/// スライドヘルプを開く。pages の各要素は { 文言キー, 画像名, (動画 URL) }。閉じたら callback。
	/// </summary>
	public static void OpenSlideHelp(List<List<string>> pages, Action callback = null, IAssetBundle assetBundle = null)
	{
		List<Dictionary<string, object>> paramList = new List<Dictionary<string, object>>();
		if (pages != null)
		{
			foreach (List<string> page in pages)
			{
				// Null or empty pages are skipped, so the popup can get fewer pages than were
				// passed in.
				if (page == null || page.Count == 0)
				{
					continue;
				}
				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("WidgetName", WidgetTipsSlide.SELFNAME);
				// page[0] serves as both the title key, through LocalizeTitleKey, and the
				// description key.
				param.Add("Title", UIManager.LocalizeTitleKey(page[0], null));
				param.Add("Description", UIManager.LocalizeKey(page[0], null));
				if (page.Count > 1)
				{
					param.Add("ImageFileName", page[1]);
				}
				// An empty third entry adds no MovieUrl.
				if (page.Count > 2 && !string.IsNullOrEmpty(page[2]))
				{
					param.Add("MovieUrl", page[2]);
				}
				if (assetBundle != null)
				{
					param.Add("assetBundle", assetBundle);
				}
				paramList.Add(param);
			}
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("ParamList", paramList);
		// The returned dictionary is ignored; callback takes no arguments.
		UIManager.ShowModal("PopupSlideHelp", data, delegate(Dictionary<string, object> ret)
		{
			if (callback != null)
			{
				callback();
			}
		}, false);
	}
	#endregion

	#region json
	/// <summary>"a/b/c" の形のパスで JSON をたどる。途中が無ければ null。</summary>
	public static JSONObject JSON_GetJsonObject(JSONObject top, string path)
	{
		if (top == null)
		{
			return null;
		}
		if (string.IsNullOrEmpty(path))
		{
			// An empty path returns top itself.
			return top;
		}
		JSONObject current = top;
		foreach (string key in path.Split('/'))
		{
			// Any missing key or null node along the way gives null; an empty segment, as in
			// "a//b", is looked up as the key "".
			if (current == null || JSON_IsNull(current) || !current.HasField(key))
			{
				return null;
			}
			current = current.GetJSONObject(key);
		}
		return current;
	}

	private static JSONObject JSON_GetParent(JSONObject json, string path, out string key)
	{
		key = path ?? string.Empty;
		// Splits at the last slash: "a/b/c" walks to "a/b" and returns the key "c"; without a
		// slash the whole path is the key, looked up on json itself.
		int slash = key.LastIndexOf('/');
		if (slash < 0)
		{
			return json;
		}
		JSONObject parent = JSON_GetJsonObject(json, key.Substring(0, slash));
		key = key.Substring(slash + 1);
		return parent;
	}

	public static int JSON_GetInt(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent == null ? 0 : parent.GetInt(key, 0);
	}

	public static float JSON_GetFloat(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent == null ? 0f : parent.GetFloat(key, 0f);
	}

	public static double JSON_GetDouble(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent == null ? 0.0 : parent.GetDouble(key, 0.0);
	}

	public static string JSON_GetString(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent == null ? string.Empty : parent.GetString(key, string.Empty);
	}

	public static int[] JSON_GetIntArray(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent == null ? null : parent.GetIntArray(key);
	}

	public static int[][] JSON_GetIntArray2D(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent == null ? null : parent.GetIntArray2D(key);
	}

	public static bool JSON_IsNull(JSONObject json)
	{
		return json == null || json.IsNull;
	}

	public static bool JSON_IsEmpty(JSONObject json)
	{
		return json == null || json.IsEmpty;
	}

	public static bool JSON_IsProperArray(JSONObject json, string path)
	{
		string key;
		JSONObject parent = JSON_GetParent(json, path, out key);
		return parent != null && parent.IsProperArray(key);
	}
	#endregion

	#region file
	/// <summary>書き込み先フォルダからの相対パスを絶対パスにする</summary>
	public static string ConvertFilePath(string strPath)
	{
		if (string.IsNullOrEmpty(strPath))
		{
			// An empty path returns the write folder itself, without slash conversion.
			return DeviceBridge.WriteDataPath;
		}
		if (Path.IsPathRooted(strPath))
		{
			// Absolute paths are kept but get forward slashes, so C:\a\b becomes C:/a/b.
			return ConvertToLinuxPath(strPath);
		}
		return ConvertToLinuxPath(Path.Combine(DeviceBridge.WriteDataPath, strPath));
	}

	public static string ConvertToLinuxPath(string filePath)
	{
		return filePath == null ? null : filePath.Replace('\\', '/');
	}

	public static FileStream FileCreate(string strFileName)
	{
		// Missing folders are created first so that File.Create succeeds in a new subfolder; an
		// existing file is truncated.
		string dir = Path.GetDirectoryName(strFileName);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		return File.Create(strFileName);
	}

	public static void FileDelete(string strFileName)
	{
		if (!string.IsNullOrEmpty(strFileName) && File.Exists(strFileName))
		{
			File.Delete(strFileName);
		}
	}

	// A zip bundle is unpacked into a folder named like it (the download check looks for that folder).
	public static bool FileExists(string strFileName)
	{
		return !string.IsNullOrEmpty(strFileName) && (File.Exists(strFileName) || Directory.Exists(strFileName));
	}

	public static AssetBundle AssetCreateFromFile(string strFileName)
	{
		if (!FileExists(strFileName))
		{
			return null;
		}
		return AssetBundle.CreateFromFile(strFileName);
	}

	public static byte[] FileReadAllBytes(string strFileName)
	{
		if (!FileExists(strFileName))
		{
			return null;
		}
		return File.ReadAllBytes(strFileName);
	}

	public static void FileWriteAllBytes(string strFileName, byte[] data)
	{
		string dir = Path.GetDirectoryName(strFileName);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		// null data writes an empty file, and an existing file is overwritten.
		File.WriteAllBytes(strFileName, data ?? new byte[0]);
	}

	public static void FileSetAttributes(string strFileName, FileAttributes fileAttr)
	{
		if (FileExists(strFileName))
		{
			File.SetAttributes(strFileName, fileAttr);
		}
	}

	public static bool DirExists(string strDirName)
	{
		return !string.IsNullOrEmpty(strDirName) && Directory.Exists(strDirName);
	}

	public static DirectoryInfo DirCreateDirectory(string strDirName)
	{
		return Directory.CreateDirectory(strDirName);
	}

	public static string[] DirGetFiles(string strDirName)
	{
		if (!DirExists(strDirName))
		{
			return new string[0];
		}
		return Directory.GetFiles(strDirName);
	}

	/// <summary>targetDir の中身 (ファイルとサブフォルダ) を消す。hDir が 0 以外ならフォルダ自体も消す。</summary>
	public static void DeleteFolderContents(string targetDir, int hDir = 0)
	{
		if (!DirExists(targetDir))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(targetDir))
		{
			// Attributes are reset to Normal first because File.Delete fails on read-only files.
			File.SetAttributes(file, FileAttributes.Normal);
			File.Delete(file);
		}
		foreach (string dir in Directory.GetDirectories(targetDir))
		{
			// Subfolders are always removed completely (hDir 1); only the top folder follows the
			// caller's hDir.
			DeleteFolderContents(dir, 1);
		}
		if (hDir != 0)
		{
			// A non-recursive Directory.Delete is enough here because the contents were removed
			// above.
			Directory.Delete(targetDir);
		}
	}

	/// <summary>Lobi SDK が書き込み先に残したファイルを消す</summary>
	public static void DeleteLobiFiles()
	{
		string dir = Path.Combine(DeviceBridge.PersistentDataPath, "Lobi");
		DeleteFolderContents(dir, 1);
	}

	private const string GENERAL_NOTIFY_FILE = "general_notify.txt";

	private static string GeneralNotifyPath
	{
		get { return Path.Combine(DeviceBridge.PersistentDataPath, GENERAL_NOTIFY_FILE); }
	}

	/// <summary>次回起動時に読む通知を "種別,値" の形でファイルに残す</summary>
	public static void setGeneralNotify(GENERAL_NOTIFY_TYPE type, string value)
	{
		// Any earlier notice is overwritten, so only one is kept: TYPE_EXIST_USER with "abc"
		// writes "1,abc".
		FileWriteAllBytes(GeneralNotifyPath, Encoding.UTF8.GetBytes((int)type + "," + (value ?? string.Empty)));
	}

	public static string getGeneralNotify()
	{
		byte[] data = FileReadAllBytes(GeneralNotifyPath);
		// null means there is no file; the text is returned raw, and the caller splits
		// "type,value" itself.
		return data == null ? null : Encoding.UTF8.GetString(data);
	}

	public static void deleteGeneralNotifyFile()
	{
		FileDelete(GeneralNotifyPath);
	}
	#endregion

	#region report
	/// <summary>ログイン前で送れなかった汎用ログ</summary>
	private static readonly List<KeyValuePair<GENERAL_LOG_TYPE, string>> s_generalLogStack = new List<KeyValuePair<GENERAL_LOG_TYPE, string>>();

	/// <summary>
	/// 汎用ログをサーバへ送る (SYSTEM_REPORT_GENERAL_LOG)。成功したら component の methodName を呼ぶ。
	/// まだ認証前なら溜めておき、reportGeneralLogByLogStack で送る。
	/// </summary>
	public static void reportGeneralLog(string value, GENERAL_LOG_TYPE type, Component component = null, string methodName = null)
	{
		// Before authentication, or before APIAgent exists, only the type and value are queued;
		// component and methodName are dropped, so a log sent later from the queue calls nothing
		// back.
		if (!NpOAuthController.isInitialized() || APIAgent.Instance == null)
		{
			s_generalLogStack.Add(new KeyValuePair<GENERAL_LOG_TYPE, string>(type, value));
			return;
		}
		// D4 pads to four digits; every GENERAL_LOG_TYPE value is already four digits, 1000 and
		// up.
		GeneralLogType = ((int)type).ToString("D4");
		GeneralLogData = value ?? string.Empty;
		APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG, component, methodName, null, null);
	}

	public static void reportGeneralLogByLogStack()
	{
		// Works on a copy and clears the list first, because reportGeneralLog queues into this
		// same list again if sending is still not possible; adding during a foreach over the list
		// would throw. Order is kept.
		List<KeyValuePair<GENERAL_LOG_TYPE, string>> stack = new List<KeyValuePair<GENERAL_LOG_TYPE, string>>(s_generalLogStack);
		s_generalLogStack.Clear();
		foreach (KeyValuePair<GENERAL_LOG_TYPE, string> log in stack)
		{
			reportGeneralLog(log.Value, log.Key);
		}
	}

	/// <summary>PlayerPrefs に書いて読み戻し、書けていなければ報告する</summary>
	public static void checkPlayerPrefsReport(string playerPrefKey, string writeString)
	{
		if (string.IsNullOrEmpty(playerPrefKey))
		{
			return;
		}
		PlayerPrefs.SetString(playerPrefKey, writeString);
		PlayerPrefs.Save();
		string read = PlayerPrefs.GetString(playerPrefKey);
		// The log text carries the key, the value written and the value read back.
		if (read != writeString)
		{
			reportGeneralLog("key=" + playerPrefKey + " write=" + writeString + " read=" + read, GENERAL_LOG_TYPE.TYPE_PLAYERPREFS_FAILED);
		}
	}

	/// <summary>次の通信を計測していたら、その所要時間 (ミリ秒) を通信速度レポートとして送る</summary>
	public static void CheckNetworkSpdInfoResult()
	{
		if (!s_isReportNetSpdNextAccess)
		{
			return;
		}
		// The flag is cleared even when reporting is off, so each arming measures only one access.
		s_isReportNetSpdNextAccess = false;
		if (!IsReportNetSpd)
		{
			return;
		}
		// Device time elapsed since the flag was set: a 0.25 s difference gives msec=250.
		int msec = (int)((DeviceUtcNowTimeDouble - s_netSpdStartTime) * 1000.0);
		reportGeneralLog("msec=" + msec + ",reach=" + Application.internetReachability, GENERAL_LOG_TYPE.TYPE_NET_SPEED_INFO);
	}

	private class ReservedReport
	{
		public string Title;
		public string Message;
		public string Token;
		public string GenreName;
	}

	private static readonly Dictionary<masterDataManager.REPORT_NET_ERROR, ReservedReport> s_reservedReports = new Dictionary<masterDataManager.REPORT_NET_ERROR, ReservedReport>();

	/// <summary>サーバ設定の reportNetErrorBf でその種類のエラー報告が有効か</summary>
	public static bool isReportErrorActive(masterDataManager.REPORT_NET_ERROR errorCode)
	{
		masterDataManager mdm = masterDataManager.Instance;
		if (mdm == null)
		{
			return false;
		}
		// Bit n of reportNetErrorBf enables error code n: a mask of 5 (binary 101) enables codes 0
		// and 2.
		return (mdm.reportNetErrorBf & (1 << (int)errorCode)) != 0;
	}

	/// <summary>
	/// 通信エラーを報告する (エラー報告サービスの代わりにログへ出す)。
	/// 報告が無効な種類なら何もしない。
	/// </summary>
	public static void reportError(masterDataManager.REPORT_NET_ERROR errorCode, string title, string message, string token, string userToken, string genreName = "")
	{
		if (!isReportErrorActive(errorCode))
		{
			return;
		}
		Debug.LogWarning(string.Format("[ReportError] code={0} title={1} message={2} token={3} user={4} genre={5}",
			errorCode, title, message, token, userToken, genreName));
	}

	/// <summary>エラー報告を予約する。doReservedReportError が呼ばれたときに送る。</summary>
	public static void reserveReportError(masterDataManager.REPORT_NET_ERROR errorCode, string title, string message, string token, string genreName)
	{
		ReservedReport report = new ReservedReport();
		report.Title = title;
		report.Message = message;
		report.Token = token;
		report.GenreName = genreName;
		// One report is kept per error code, so a later reservation for the same code replaces the
		// earlier one.
		s_reservedReports[errorCode] = report;
	}

	/// <summary>予約した報告のうち、種類と genreName が一致するものを送る</summary>
	public static void doReservedReportError(masterDataManager.REPORT_NET_ERROR errorCode, string genreName)
	{
		ReservedReport report;
		if (!s_reservedReports.TryGetValue(errorCode, out report))
		{
			return;
		}
		// An empty genreName matches any reservation; a non-matching genre leaves the reservation
		// in place.
		if (!string.IsNullOrEmpty(genreName) && report.GenreName != genreName)
		{
			return;
		}
		// The reservation is removed before sending, so it is sent at most once, even if
		// reportError then drops it because its code is disabled.
		s_reservedReports.Remove(errorCode);
		string userCode = string.Empty;
		if (masterDataManager.Instance != null && masterDataManager.Instance.userDataInfo != null)
		{
			userCode = masterDataManager.Instance.userDataInfo.UserCode;
		}
		// The user code is read when the report is sent, not when it was reserved.
		reportError(errorCode, report.Title, report.Message, report.Token, userCode, report.GenreName);
	}

	public static void clearReservedReport()
	{
		s_reservedReports.Clear();
	}

	private const int DISABLE_REPORT_MEMORY_MB = 512;

	/// <summary>報告の処理が重い低メモリ端末ではエラー報告を止める</summary>
	public static void judgeDisableReportErrorDevices()
	{
		// systemMemorySize is in MB; at 512 or less all bits are cleared, so isReportErrorActive
		// is false for every code until the mask is set again.
		if (SystemInfo.systemMemorySize <= DISABLE_REPORT_MEMORY_MB && masterDataManager.Instance != null)
		{
			masterDataManager.Instance.reportNetErrorBf = 0;
		}
	}
	#endregion
}
