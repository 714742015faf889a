/*
 * Saves the public properties of a derived class to an XML or INI settings file and reads them
 * back, using reflection over every public getter. Load picks the format from the file extension
 * and creates the matching helper. It then reads one key per property name, converts the stored
 * text to the property's type and calls the setter. Save turns each property value back into text
 * in the matching formats and writes it through the same helper, so Load must run before Save to
 * set Xml or Ini. Each pass ends by calling the AfterLoad or AfterSave hook that a derived class
 * supplies, and bad stored values raise a modal error box and fall back to zero-like defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace priteVex
{
	/// <summary>
	/// A derived class only declares public properties and the two hooks; every public getter
	/// becomes a key named after its property.
	/// </summary>
	public abstract class Setting
	{
		/// <summary>
		/// 생성자
		/// </summary>
		public Setting()
		{
			// Default path used when Load is called without a file argument: a Setting.xml beside
			// the running program.
			this.filename = AppDomain.CurrentDomain.BaseDirectory + @"Setting.xml";
		}

		/// <summary>
		/// 지정한 위치에서 세팅파일을 로딩합니다
		/// </summary>
		/// <param name="_file"></param>
		public void Load(string _file)
		{
			// The path is kept in filename, so a later Save writes back to the same file.
			this.filename = _file;
			this.Load();
		}

		/// <summary>
		/// 출력 오버라이딩
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			s.AppendLine("\r\n==============");
			s.AppendLine("Setting Data List");
			s.AppendLine("Print Time : " + DateTime.Now.ToString("yy-MM-dd HH:mm:ss.fff"));
			s.AppendLine("==============");
			//프로퍼티 정보 얻기
			PropertyDescriptorCollection propertyDescriptorCollection = System.ComponentModel.TypeDescriptor.GetProperties(this);
			foreach (PropertyDescriptor descriptor in propertyDescriptorCollection)
			{
				// The getter is found by name; a property with no public getter is skipped.
				MethodInfo Getter = this.GetType().GetMethod("get_" + descriptor.Name);
				if (Getter == null)
				{
					continue;
				}
				else
				{
					if (!descriptor.IsBrowsable || descriptor.IsReadOnly)
					{
						continue;
					}



					var nValue = Getter.Invoke(this, null);
					string sValue = Convert.ToString(nValue);
					// Each property gives one line, e.g. a Width property holding 640 with no
					// display name attribute prints as "Width(Width) = 640".
					s.AppendLine(string.Format("{0}({1}) = {2}", descriptor.Name, descriptor.DisplayName, sValue));
				}
			}
			return s.ToString();
		}


		/// <summary>
		/// Shows a modal error box with the key name in its caption, so Load stops and waits for
		/// the user at each bad value.
		/// </summary>
		private void MsgE(string msg, string KeyName)
		{
			MessageBox.Show(msg, "확인(" + KeyName + ")", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Accepts any text double.TryParse accepts, so "1.5" or "1e3" pass even for integer
		/// properties; the later integer Parse then throws inside its try and the property keeps
		/// its value.
		/// </summary>
		private bool IsNumeric(string input)
		{
			double number;
			return double.TryParse(input, out number);
		}

		/// <summary>
		/// 현재 값들을 파일로 내보냅니다
		/// </summary>
		public void Save()
		{

			//xml 파일이 없으면 생성
			// A missing or unreadable XML file is created before the values are set, so that they have
			// a document to go into. The INI file is created after them, before Flush writes into it.
			if (this.isXML == true && (!this.Xml.Exist() || this.Xml.Root == null))
			{
				this.Xml.CreateFile();
			}
			Type t = this.GetType();
			// Every public getter is written, including those of properties with no setter; Load
			// cannot set those back. Reflection does not promise any order, so key order in the
			// file can vary.
			foreach (MethodInfo item in t.GetMethods())
			{
				if (!item.Name.StartsWith("get_")) continue; //getter 가 아니라면 건너 뜁니다

				string KeyName = item.Name.Substring("get_".Length); //이름저장
				// Types are matched by their lowercased short name, e.g. System.Drawing.PointF
				// becomes "pointf".
				string varType = item.ReturnType.Name.ToLower();
				object realValue = this.GetType().GetMethod(item.Name).Invoke(this, null);
				//데이터 변환 과정
				string value = Convert.ToString(realValue);
				if (varType == "padding")
				{
					System.Windows.Forms.Padding z = (System.Windows.Forms.Padding)realValue;
					// Written as left,top,right,bottom, the same order Load passes to the Padding
					// constructor.
					value = string.Format("{0},{1},{2},{3}", z.Left, z.Top, z.Right, z.Bottom);
				}
				else if (varType == "rectangle")
				{
					System.Drawing.Rectangle z = (System.Drawing.Rectangle)realValue;
					value = string.Format("{0},{1},{2},{3}", z.X, z.Y, z.Width, z.Height);
				}
				else if (varType == "rectanglef")
				{
					System.Drawing.RectangleF z = (System.Drawing.RectangleF)realValue;
					// Float values use the invariant culture so the decimal mark is always a dot;
					// under a comma-decimal culture "1,5" would add parts and fail the part count
					// check on Load.
					value = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", z.X, z.Y, z.Width, z.Height);
				}
				else if (varType == "boolean")
				{
					// "1" and "0" are the only boolean forms Load accepts.
					value = ((bool)realValue) ? "1" : "0";
				}
				else if (varType == "color")
				{
					System.Drawing.Color z = (System.Drawing.Color)realValue;
					// Stored as a signed ARGB integer, e.g. Color.Red gives -65536, which
					// Color.FromArgb turns back into opaque red on Load.
					value = z.ToArgb().ToString();
				}
				else if (varType == "point")
				{
					System.Drawing.Point z = (System.Drawing.Point)realValue;
					value = string.Format("{0},{1}", z.X, z.Y);
				}
				else if (varType == "pointf")
				{
					System.Drawing.PointF z = (System.Drawing.PointF)realValue;
					value = string.Format(CultureInfo.InvariantCulture, "{0},{1}", z.X, z.Y);
				}
				else if (varType == "size")
				{
					System.Drawing.Size z = (System.Drawing.Size)realValue;
					value = string.Format("{0},{1}", z.Width, z.Height);
				}
				else if (varType == "sizef")
				{
					System.Drawing.SizeF z = (System.Drawing.SizeF)realValue;
					value = string.Format(CultureInfo.InvariantCulture, "{0},{1}", z.Width, z.Height);
				}
				else if (varType == "datetime" || varType == "date")
				{
					System.DateTime dt = (System.DateTime)realValue;
					// Milliseconds are dropped, so a reloaded date holds whole seconds only.
					value = dt.ToString("yyyy-MM-dd HH:mm:ss");
				}


				// INI keys all go under the "userdata" section, which is the section Load reads
				// from.
				if (this.isXML == true)
					this.Xml[KeyName] = value; // "개별키" 값 대입
				else
					this.Ini.set_Data("userdata", KeyName, value); // "개별키" 값 대입


			}


			if (this.isXML == true)
			{
				this.Xml.Save();//XML 저장
			}
			else
			{
				if (!this.Ini.Exist())
				{
					this.Ini.CreateFile();
				}
				this.Ini.Flush();
			}
			// The hook runs only after the file has been written.
			this.AfterSave();
		}

		/// <summary>
		/// Hooks that derived classes must supply; Load and Save each call theirs as their last
		/// step.
		/// </summary>
		public abstract void AfterLoad();
		public abstract void AfterSave();

		/// <summary>
		/// 세팅 데이터 관리 XML
		/// </summary>
		public XMLHelper Xml = null;

		/// <summary>
		/// 세팅 데이터 관리 ini
		/// </summary>
		public INIHelper Ini = null;

		/// <summary>
		/// 파일 위치
		/// </summary>
		public string filename = string.Empty;

		/// <summary>
		/// xml 인지~
		/// </summary>
		public bool isXML = true;


		/// <summary>
		/// 초기화 시킵니다
		/// </summary>
		public void Load()
		{
			// Only the .ini and .xml extensions change the format; any other extension keeps the
			// current isXML, which starts as true.
			var lowerFileName = this.filename.ToLower();
			if (lowerFileName.EndsWith(".ini")) this.isXML = false;
			else if (lowerFileName.EndsWith(".xml")) this.isXML = true;

			// A new helper replaces any from an earlier Load; the helper of the other format is
			// left as it was.
			if (this.isXML == true)
				this.Xml = new XMLHelper(this.filename);
			else
				this.Ini = new INIHelper(this.filename);




			Type t = this.GetType();
			foreach (MethodInfo item in t.GetMethods())
			{
				if (!item.Name.StartsWith("get_")) continue; //getter 가 아니라면 건너 뜁니다

				string KeyName = item.Name.Substring("get_".Length); //이름저장
				string varType = item.ReturnType.Name.ToLower();
				string value = string.Empty;

				// A missing INI key reads as an empty string.
				if (this.isXML == true)
					value = this.Xml[KeyName]; //값 가져오기
				else
					value = this.Ini.get_Data("userdata", KeyName, "");

				#region 변수 형식에 따라 next branch

				// Strings are set exactly as read, with no check, and continue skips all the type
				// branches below.
				if (varType == "string") //string
				{
					try
					{
						// If the property has no setter, GetMethod returns null, Invoke throws,
						// and the catch leaves the property unchanged; every branch below works
						// the same way.
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { value });
					}
					catch { }
					continue;
				}


				if (varType == "padding")
				{
					// An empty value leaves a Padding property unchanged with no message, unlike
					// the Rectangle branches below.
					if (!string.IsNullOrEmpty(value))
					{
						string[] arrValues = value.Split(',');
						// Only the part count is checked here. A part that isn't an int, or a missing
						// setter, leaves the property unchanged.
						if (arrValues.Length != 4) { MsgE("설정값의 값이 잘못되어 기본값(0,0,0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0", "0", "0" }; }

						try
						{
							var nValue = new System.Windows.Forms.Padding(int.Parse(arrValues[0]), int.Parse(arrValues[1]), int.Parse(arrValues[2]), int.Parse(arrValues[3]));
							this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
						}
						catch { }
					}
				}

				// Any other text for a boolean is ignored silently and the property keeps its
				// value.
				if (varType == "boolean" && (value == "1" || value == "0"))
				{
					var n = value == "1";
					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { n });
					}
					catch { }
				}


				if (varType == "color" && !string.IsNullOrEmpty(value))
				{
					int nValue = 0;
					var cValue = System.Drawing.Color.Black;
					// Text that is not an integer is reported and becomes black; a valid integer
					// is read back as ARGB.
					if (!int.TryParse(value, out nValue))
					{
						MsgE("설정값의 값이 잘못되어 검정색(0) 으로 설정합니다", KeyName);

					}
					else
					{
						cValue = System.Drawing.Color.FromArgb(nValue);
					}

					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { cValue });
					}
					catch { }
				}

				if (varType == "rectangle")
				{
					// An empty value splits into one part, so a missing key shows the message and
					// sets the rectangle to 0,0,0,0.
					string[] arrValues = value.Split(',');
					// "1.5,0,10,10" passes these checks, but int.Parse throws on "1.5", so the
					// rectangle keeps its value.
					if (arrValues.Length != 4 || !this.IsNumeric(arrValues[0]) || !this.IsNumeric(arrValues[1]) || !this.IsNumeric(arrValues[2]) || !this.IsNumeric(arrValues[3]))
					{
						MsgE("설정값의 값이 잘못되어 기본값(0,0,0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0", "0", "0" };
					}

					try
					{
						System.Drawing.Rectangle nValue = new System.Drawing.Rectangle(int.Parse(arrValues[0]), int.Parse(arrValues[1]), int.Parse(arrValues[2]), int.Parse(arrValues[3]));
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
					}
					catch { }
				}

				if (varType == "rectanglef")
				{
					string[] arrValues = value.Split(',');
					if (arrValues.Length != 4 || !this.IsNumeric(arrValues[0]) || !this.IsNumeric(arrValues[1]) || !this.IsNumeric(arrValues[2]) || !this.IsNumeric(arrValues[3]))
					{
						MsgE("설정값의 값이 잘못되어 기본값(0,0,0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0", "0", "0" };
					}

					try
					{
						System.Drawing.RectangleF nValue = new System.Drawing.RectangleF(float.Parse(arrValues[0], CultureInfo.InvariantCulture), float.Parse(arrValues[1], CultureInfo.InvariantCulture), float.Parse(arrValues[2], CultureInfo.InvariantCulture), float.Parse(arrValues[3], CultureInfo.InvariantCulture));
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
					}
					catch { }
				}

				if (varType == "point")
				{
					string[] arrValues = value.Split(',');
					// Only the part count is checked: "a,b" passes the count, int.Parse throws and
					// the point is left unchanged. An empty value has one part and resets to 0,0
					// with a message.
					if (arrValues.Length != 2) { MsgE("설정값의 값이 잘못되어 기본값(0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0" }; }

					try
					{
						System.Drawing.Point nValue = new System.Drawing.Point(int.Parse(arrValues[0]), int.Parse(arrValues[1]));
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
					}
					catch { }
				}

				if (varType == "pointf")
				{
					string[] arrValues = value.Split(',');
					if (arrValues.Length != 2) { MsgE("설정값의 값이 잘못되어 기본값(0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0" }; }

					try
					{
						System.Drawing.PointF nValue = new System.Drawing.PointF(float.Parse(arrValues[0], CultureInfo.InvariantCulture), float.Parse(arrValues[1], CultureInfo.InvariantCulture));
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
					}
					catch { }
				}

				if (varType == "size")
				{
					string[] arrValues = value.Split(',');
					if (arrValues.Length != 2) { MsgE("설정값의 값이 잘못되어 기본값(0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0" }; }

					try
					{
						System.Drawing.Size nValue = new System.Drawing.Size(int.Parse(arrValues[0]), int.Parse(arrValues[1]));
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
					}
					catch { }
				}

				if (varType == "sizef")
				{
					string[] arrValues = value.Split(',');
					if (arrValues.Length != 2) { MsgE("설정값의 값이 잘못되어 기본값(0,0) 으로 설정합니다", KeyName); arrValues = new string[] { "0", "0" }; }

					try
					{
						System.Drawing.SizeF nValue = new System.Drawing.SizeF(float.Parse(arrValues[0], CultureInfo.InvariantCulture), float.Parse(arrValues[1], CultureInfo.InvariantCulture));
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { nValue });
					}
					catch { }
				}

				if (varType == "single" || varType == "float")
				{
					// An empty value becomes 0 with no message; the other numeric branches below
					// do the same.
					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
					}
					try
					{
						// float.Parse uses the current culture, the same culture Convert.ToString
						// used in Save.
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { float.Parse(value) });
					}
					catch { }
				}

				if (varType == "int16")
				{

					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
					}

					try
					{
						// A value out of range, e.g. "40000", passes IsNumeric, but short.Parse
						// throws and the property keeps its value; the wider integer branches
						// behave the same on overflow.
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { short.Parse(value) });
					}
					catch { }
				}

				if (varType == "uint16")
				{

					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
						else if (double.Parse(value) < 0)
						{
							// Without this check a negative value such as "-5" would make the
							// unsigned Parse throw and leave the property unchanged; here it is
							// reported and reset to 0.
							MsgE("Unsinged 변수인데 음수(-)값이 입력되어있습니다. 기본값 0으로 복원됩니다.", KeyName);
							value = "0";
						}
					}

					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { ushort.Parse(value) });
					}
					catch { }
				}

				if (varType == "double")
				{
					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
					}

					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { double.Parse(value) });
					}
					catch { }
				}

				if (varType == "uint64")
				{

					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
						else if (double.Parse(value) < 0)
						{
							MsgE("Unsinged 변수인데 음수(-)값이 입력되어있습니다. 기본값 0으로 복원됩니다.", KeyName);
							value = "0";
						}
					}



					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { ulong.Parse(value) });
					}
					catch { }
				}

				if (varType == "int64")
				{

					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
					}

					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { long.Parse(value) });
					}
					catch { }
				}

				if (varType == "int32")
				{


					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
					}

					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { int.Parse(value) });
					}
					catch { }
				}
				if (varType == "uint32")
				{
					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
						else if (double.Parse(value) < 0)
						{
							MsgE("Unsinged 변수인데 음수(-)값이 입력되어있습니다. 기본값 0으로 복원됩니다.", KeyName);
							value = "0";
						}
					}
					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { uint.Parse(value) });
					}
					catch { }
				}

				if (varType == "byte")
				{

					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						byte nValue = 0;
						// Byte values go through byte.TryParse directly, so "300" or "1.5" are
						// reported and reset to 0, unlike the wider integer types.
						if (!byte.TryParse(value, out nValue))
						{
							MsgE(string.Format("byte 값{0}이 요구되었으나 해당 값은 올바르지 않습니다. 기본값 0으로 복원됩니다.", value), KeyName);
							value = "0";
						}
					}

					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { byte.Parse(value) });
					}
					catch { }
				}

				if (varType == "datetime" || varType == "date")
				{

					if (string.IsNullOrEmpty(value))
					{
						// An empty value takes the fixed default date with no message; only text
						// that cannot be parsed shows one.
						value = "1982-11-23";
					}
					else
					{
						DateTime dt = new DateTime();
						bool dtResult = DateTime.TryParse(value, out dt);
						if (dtResult == false)
						{
							string sMemo = "다음 날짜시간데이터({0})가 오류가 있어서 기본값(1982-11-23)으로 복원됩니다";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "1982-11-23";
						}
					}

					try
					{
						// DateTime.Parse reads the yyyy-MM-dd HH:mm:ss text that Save writes.
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { DateTime.Parse(value) });
					}
					catch { }
				}

				if (varType == "decimal")
				{
					if (string.IsNullOrEmpty(value))
					{
						value = "0";
					}
					else
					{
						if (IsNumeric(value) == false)
						{
							string sMemo = "다음 데이터({0})가 숫자형태가 아니므로 기본값 0으로 복원됩니다.";
							sMemo = string.Format(sMemo, value);
							MsgE(sMemo, KeyName);
							value = "0";
						}
					}
					try
					{
						this.GetType().GetMethod("set_" + KeyName).Invoke(this, new object[] { decimal.Parse(value) });
					}
					catch { }
				}
				#endregion




			}
			// The hook runs only after every property has been read and set.
			this.AfterLoad();

		}
	}
}
