using System;
using Torrinex.FileSyncer.Entity;
using System.Xml;
using System.Xml.Serialization;

namespace Torrinex.FileSyncer
{
	/// <summary>
	/// プロジェクトのローダークラス
	/// </summary>
	class ProjectLoder
	{
		#region 要素
		//プロジェクトクラス
		private SyncProject _SyncProj;
		/// <summary>
		/// プロジェクトを返す
		/// </summary>
		public SyncProject SyncProj
		{
			get { return _SyncProj; }
		}
		#endregion

		#region Constructor
		/// <summary>
		/// 初期化
		/// </summary>
		public ProjectLoder()
		{
			_SyncProj = new SyncProject();
		}
		#endregion Constructor

		#region Methods
		#region "ロード"
		/// <summary>
		///プロジェクトファイルを読み込む
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns>false when no project could be read and an empty one was made</returns>
		public bool LoadFromFile(string filePath)
		{
			if (!String.IsNullOrEmpty(filePath))
			{
				//XMLシリアライザを使用。
				XmlSerializer serializer = new XmlSerializer(typeof(SyncProject));

				//テキストリーダの作成
				XmlTextReader reader = new XmlTextReader(filePath);
				// Disables external resolution so a project file cannot pull in DTDs or entities
				// from outside.
				reader.XmlResolver = null;
				//XMLの読み込み。
				try
				{
					// Any parse failure or malformed file leaves an empty project rather than
					// throwing, and gives false so callers can tell a bad file from an empty one.
					_SyncProj = (SyncProject)serializer.Deserialize(reader);
					return true;
				}
				catch
				{
					_SyncProj = new SyncProject();
				}
				finally
				{
					reader.Close();
				}
			}
			else
			{
				// A null or empty path also yields a fresh empty project.
				_SyncProj = new SyncProject();
			}
			return false;
		}
		/// <summary>
		/// テキストからプロジェクト作成する
		/// </summary>
		/// <param name="xn"></param>
		/// <returns>false when the node could not be read and an empty project was made</returns>
		public bool LoadFromXML(XmlNode xn)
		{
			//XMLシリアライザを使用。
			XmlSerializer serializer = new XmlSerializer(typeof(SyncProject));

			//テキストリーダの作成
			XmlNodeReader reader = new XmlNodeReader(xn);
			//XMLの読み込み。
			try
			{
				// Same fallback as LoadFromFile: a node that fails to deserialize gives an empty
				// project and false.
				_SyncProj = (SyncProject)serializer.Deserialize(reader);
				return true;
			}
			catch
			{
				_SyncProj = new SyncProject();
			}
			finally
			{
				reader.Close();
			}
			return false;
		}
		#endregion

		#region "セーブ"
		/// <summary>
		/// プロジェクトをXMLで保存する
		/// </summary>
		/// <param name="filePath"></param>
		public bool SaveToFile(string filePath, string projName)
		{
			//プロジェクトコンフィグを作成
			SyncProject spNew = new SyncProject();

			//プロジェクトクラスの作成
			if (this._SyncProj == null)
			{
                _SyncProj = new SyncProject();
			}

			//Configを新規プロジェクトにコピー
			if (this._SyncProj.ProjConfig != null)
			{
				// The config object is shared, not copied, so the rename below also changes the
				// current project's config.
				spNew.ProjConfig = this._SyncProj.ProjConfig;
			}
			else
			{
				spNew.ProjConfig = new ProjectConfig();
			}

			//プロジェクト名を変更
			spNew.ProjConfig.ProjectName = projName;

			//アイテムをコピー
			if (this._SyncProj.ListItems != null)
			{
				// The item list is shared with the old project by reference; if it is null the new
				// project keeps its own default.
				spNew.ListItems = this._SyncProj.ListItems;
			}

			//セーブ成功の有無
			bool isSucceed = false;

			//XMLシリアライザを使用。
			XmlSerializer serializer = new XmlSerializer(typeof(SyncProject));

			//シリアライズ出力するファイルを作る。
			System.IO.FileStream fs = System.IO.File.Open(
					filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			//XMLへの保存。
			try
			{
				// The rebuilt project replaces the current one before serializing, so it is kept
				// in memory even when the write fails.
				_SyncProj = spNew;
				serializer.Serialize(fs, _SyncProj);
				isSucceed = true;
			}
			catch
			{
				isSucceed = false;
			}
			finally
			{
				// The file is opened with FileMode.Create, so a failed serialize leaves the old
				// file truncated or partly written.
				fs.Close();
			}
			// Only exceptions from Serialize give false; an exception from File.Open propagates to
			// the caller.
			return isSucceed;
		}

		#endregion

		#region "アイテム操作"
		/// <summary>
		/// アイテムを追加する
		/// </summary>
		/// <param name="listItem"></param>
		/// <returns></returns>
		public bool AddItem(ListItem listItem)
		{
			// Guards against a null project, which a loader could otherwise hold after external
			// changes.
			if (_SyncProj == null)
			{
				_SyncProj = new SyncProject();
			}
			return _SyncProj.AddItem(listItem);
		}
		/// <summary>
		/// アイテムを削除する
		/// </summary>
		/// <param name="itemIndex"></param>
		/// <returns></returns>
		public bool DeleteItem(int itemIndex)
		{
			if (_SyncProj == null)
			{
				_SyncProj = new SyncProject();
			}
			return _SyncProj.DeleteItem(itemIndex);
		}
		#endregion 
		#endregion
	}
}
