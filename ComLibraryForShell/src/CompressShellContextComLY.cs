/*
 * Adds a Windows shell right-click menu for files, folders and archives, built on SharpShell.
 * CreateMenu sorts the selection by the lowercased extensions of the selected files. It then adds
 * compress, extract, preview or document-compress items, each labelled from a per-language table.
 * Every item's click goes through RunCommand, which starts one helper executable with a single
 * argument made of a command name and all selected paths joined by "|". The constructor resolves
 * the helper's path and the shared menu icon once, path first, because the icon is extracted from
 * that executable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;

namespace ComLibraryForShell
{
    /// <summary>
    /// 精简版右键菜单
    /// </summary>
    [ComVisible(true)]
    [Guid("AF6EA194-72BD-49E4-9F86-15CAC072B1A0")]
    [COMServerAssociation(AssociationType.Directory)]
    [COMServerAssociation(AssociationType.AllFiles)]
    [COMServerAssociation(AssociationType.ClassOfExtension, ".zip", ".rar", ".7z")]
    public class CompressShellContextComLY : SharpContextMenu
    {
        /// <summary>
        /// Native icon extraction. It fills the given arrays with icon handles taken from the file,
        /// starting at nIconIndex, and returns a count; passing null for one array skips that icon
        /// size.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern uint ExtractIconEx(string szFileName, int nIconIndex, IntPtr[] phiconLarge,
            IntPtr[] phiconSmall, uint nIcons);

        /// <summary>
        /// Frees a native icon handle that ExtractIconEx produced; GetMenuIcon calls it once the
        /// managed copy of the image exists.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Full path of the helper executable, set once per instance by FindExeFullPath; it may
        /// name a file that does not exist, so RunCommand and GetMenuIcon check for the file before
        /// using it.
        /// </summary>
        private readonly string ExePath;
        /// <summary>
        /// Image shared by every menu item; it is null when the executable was missing at
        /// construction, so items then show no icon.
        /// </summary>
        private readonly Image MenuIcon;

        private bool ChannelIsGalvorio => false;

        public CompressShellContextComLY()
        {
            // ExePath must be assigned before GetMenuIcon runs, because GetMenuIcon reads it to
            // find the file to extract the icon from.
            ExePath = FindExeFullPath();
            MenuIcon = GetMenuIcon();
        }

        /// <summary>
        /// The menu is always offered; CreateMenu alone decides which items it contains, and an
        /// empty selection gives an empty strip.
        /// </summary>
        protected override bool CanShowMenu()
        {
            return true;
        }

        //  创建菜单
        protected override ContextMenuStrip CreateMenu()
        {
            var menu = new ContextMenuStrip();
            // With nothing selected, the empty strip is returned before any language or extension
            // work is done.
            if (SelectedItemPaths.Count() <= 0)
                return menu;
            // A two-letter code such as "fr" from fr-CA is narrowed to the eleven keys that every
            // label table holds. Any other code falls back to "en", so the later labels[language]
            // lookups cannot miss.
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            string[] supportedLanguages = { "de", "en", "es", "fr", "ja", "ko", "pt", "ru", "th", "vi", "zh" };
            if (!supportedLanguages.Contains(language)) language = "en";
            var types = new List<string>();
            foreach (var item in SelectedItemPaths)
            {
                // Directories fail File.Exists and add nothing, so types holds extensions of files
                // only. For example, one folder plus "A.ZIP" gives [".zip"]. A name like
                // "x.tar.gz" yields only ".gz".
                if (File.Exists(item))
                    types.Add(Path.GetExtension(item).ToLower());
            }

            // 定义所有压缩包的扩展名列表
            string[] archiveExtensions =
            {
                ".zip", ".rar", ".7z", ".tar", ".wim", ".bz2", ".gz", ".xz",
                ".apfs", ".ar", ".arj", ".cab", ".cpio", ".cramfs", ".dmg", ".ext", ".fat", ".gpt",
                ".hfs", ".ihex", ".iso", ".lzh", ".lzma", ".mbr", ".nsis", ".ntfs", ".qcow2",
                ".rpm", ".squashfs", ".udf", ".uefi", ".vdi", ".vhd", ".vhdx", ".vmdk", ".xar",
                ".z", ".jar", ".001", ".z01", ".crx"
            };

            // 定义所有图片压缩
            string[] pictureExtensions = {".jpg", ".png", ".bmp"};

            // 定义Word压缩
            string[] wordExtensions = {".docx", ".doc"};

            // 定义PPT压缩
            string[] pptExtensions = {".pptx", ".ppt"};
            // Compress is offered unless the selection is exactly one archive file. One "a.zip"
            // hides it, while two zips, a folder, or "a.zip" plus a folder (2 paths) all show it.
            if (SelectedItemPaths.Count() != 1 || types.Count != 1 || !archiveExtensions.Contains(types[0]))
            {
                menu.Items.Add(CreateCompressItem(language));
            }

            // When only folders are selected, types is empty and the menu ends with the compress
            // item alone.
            if (types.Count > 0)
            {
                // All must hold for every file extension, and the first matching category wins. So
                // "a.zip"+"b.7z" gets the four archive items, while "a.jpg"+"b.pdf" matches no
                // category and adds nothing beyond compress.
                if (types.All(extension => archiveExtensions.Contains(extension)))
                {
                    menu.Items.Add(CreateDecompressItem(language));
                    menu.Items.Add(CreateDecompressHereItem(language));
                    menu.Items.Add(CreateDecompressToCustomItem(language));
                    menu.Items.Add(CreateFilePreviewItem(language));
                }
                else if (types.All(extension => pictureExtensions.Contains(extension)))
                {
                    menu.Items.Add(CreateCompressPictureItem(language));
                }
                else if (types.All(extension => extension == ".pdf"))
                {
                    menu.Items.Add(CreateCompressPDFItem(language));
                }
                else if (types.All(extension => wordExtensions.Contains(extension)))
                {
                    menu.Items.Add(CreateCompressWordItem(language));
                }
                else if (types.All(extension => pptExtensions.Contains(extension)))
                {
                    menu.Items.Add(CreateCompressPPTItem(language));
                }
            }

            return menu;
        }

        /// <summary>
        /// Builds a labelled item with the shared icon but no click handler or sub-items; language
        /// must already be one of the eleven table keys.
        /// </summary>
        private ToolStripMenuItem CreateParentItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "ZIP-Dekomprimierung"},
                {"en", "ZIP decompression"},
                {"es", "Descompresión ZIP"},
                {"fr", "Décompression ZIP"},
                {"ja", "ZIP解凍"},
                {"ko", "ZIP 압축 해제"},
                {"pt", "Descompressão ZIP"},
                {"ru", "Распаковка ZIP"},
                {"th", "การบีบอัดไฟล์ ZIP"},
                {"vi", "Giải nén ZIP"},
                {"zh", "ZIP解压缩"}
            };
            return new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon,
            };
        }

        //  菜单项目1
        private ToolStripMenuItem CreateCompressItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "Komprimierte Datei"},
                {"en", "Compressed file"},
                {"es", "Archivo comprimido"},
                {"fr", "Fichier compressé"},
                {"ja", "圧縮ファイル"},
                {"ko", "압축 파일"},
                {"pt", "Arquivo compactado"},
                {"ru", "Сжатый файл"},
                {"th", "ไฟล์บีบอัด"},
                {"vi", "Tệp nén"},
                {"zh", "压缩文件"}
            };
            // The indexer throws KeyNotFoundException for codes outside the table, which is why
            // CreateMenu narrows language before calling any of these builders.
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // The command name is passed through RunCommand to the helper executable as the first
            // "|"-separated field; the selection is read at click time, not when the item is
            // built.
            itemMenu.Click += (sender, e) => { RunCommand("win10_compress"); };
            return itemMenu;
        }

        //  菜单项目2
        private ToolStripMenuItem CreateDecompressItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "entpacken zu \"{0}\""},
                {"en", "unzip to \"{0}\""},
                {"es", "descomprimir para \"{0}\""},
                {"fr", "décompresser pour \"{0}\""},
                {"ja", "解凍して \"{0}\""},
                {"ko", "압축을 풀다 \"{0}\""},
                {"pt", "descompacte para \"{0}\""},
                {"ru", "распаковать в \"{0}\""},
                {"th", "เปิดเครื่องรูดไปที่ \"{0}\""},
                {"vi", "giải nén vào \"{0}\""},
                {"zh", "解压到 \"{0}\""}
            };
            // The label shows only the first selected path's name, so for "D:\x\photos.zip" and
            // "D:\x\b.rar" the text reads unzip to "photos".
            var firstFileNameWithoutExtension = Path.GetFileNameWithoutExtension(SelectedItemPaths.First());
            var itemMenu = new ToolStripMenuItem
            {
                Text = string.Format(labels[language], firstFileNameWithoutExtension),
                Image = MenuIcon
            };
            // Each archive item differs only in the command name it sends; the helper is what
            // decides where files are extracted.
            itemMenu.Click += (sender, e) => { RunCommand("win10_deCompressTo"); };
            return itemMenu;
        }

        //  菜单项目3
        private ToolStripMenuItem CreateDecompressHereItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "Entsperren des aktuellen ordners"},
                {"en", "Extract All Here"},
                {"es", "Extraer todo aquí"},
                {"fr", "Extraire tout ici"},
                {"ja", "ここにすべて展開"},
                {"ko", "현재 폴더에 전부 압축 풀기"},
                {"pt", "Extrair tudo aqui"},
                {"ru", "Извлечь в текущую папку"},
                {"th", "แตกไฟล์ทั้งหมดที่นี่"},
                {"vi", "Giải nén tại đây"},
                {"zh", "解压到当前文件夹"}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            itemMenu.Click += (sender, e) => { RunCommand("win10_deCompressHere"); };
            return itemMenu;
        }

        //  菜单项目4
        private ToolStripMenuItem CreateDecompressToCustomItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "Pfad angeben..."},
                {"en", "Specify path..."},
                {"es", "Especificar ruta..."},
                {"fr", "Spécifiez le chemin..."},
                {"ja", "パスを指定..."},
                {"ko", "경로 지정..."},
                {"pt", "Especifique o caminho..."},
                {"ru", "Указать путь..."},
                {"th", "ระบุเส้นทาง..."},
                {"vi", "Chỉ định đường dẫn ..."},
                {"zh", "指定路径..."}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // The command name alone tells the helper to ask for a destination; no path is chosen
            // inside this menu.
            itemMenu.Click += (sender, e) => { RunCommand("win10_deCompressToCustom"); };
            return itemMenu;
        }

        //  菜单项目5
        private ToolStripMenuItem CreateCompressPictureItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "Bild komprimieren"},
                {"en", "Compress picture"},
                {"es", "Comprimir imagen"},
                {"fr", "Compresser l'image"},
                {"ja", "画像を圧縮する"},
                {"ko", "사진 압축"},
                {"pt", "Compactar imagem"},
                {"ru", "Сжать изображение"},
                {"th", "บีบอัดรูปภาพ"},
                {"vi", "Nén hình ảnh"},
                {"zh", "压缩图片"}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // Shown only when every selected file is .jpg, .png or .bmp, and the exact-match check
            // is case-insensitive through the earlier ToLower.
            itemMenu.Click += (sender, e) => { RunCommand("win10_imageCompress"); };
            return itemMenu;
        }

        //  菜单项目7
        private ToolStripMenuItem CreateCompressPDFItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "PDF komprimieren"},
                {"en", "Compress PDF"},
                {"es", "Comprimir PDF"},
                {"fr", "Compresser PDF"},
                {"ja", "PDFを圧縮"},
                {"ko", "PDF 압축"},
                {"pt", "Compactar PDF"},
                {"ru", "Сжать PDF"},
                {"th", "บีบอัด PDF"},
                {"vi", "Nén PDF"},
                {"zh", "压缩PDF"}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // Shown only when every selected file has the .pdf extension.
            itemMenu.Click += (sender, e) => { RunCommand("win10_pdfCompress"); };
            return itemMenu;
        }

        //  菜单项目8
        private ToolStripMenuItem CreateCompressWordItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "Word komprimieren"},
                {"en", "Compress Word"},
                {"es", "Comprimir Word"},
                {"fr", "Compresser Word"},
                {"ja", "Wordを圧縮"},
                {"ko", "Word 압축"},
                {"pt", "Compactar Word"},
                {"ru", "Сжать Word"},
                {"th", "บีบอัด Word"},
                {"vi", "Nén Word"},
                {"zh", "压缩Word"}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // Shown only when every selected file is .docx or .doc; mixing in a .pptx drops this
            // item.
            itemMenu.Click += (sender, e) => { RunCommand("win10_wordCompress"); };
            return itemMenu;
        }

        //  菜单项目9
        private ToolStripMenuItem CreateCompressPPTItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "PPT komprimieren"},
                {"en", "Compress PPT"},
                {"es", "Comprimir PPT"},
                {"fr", "Compresser PPT"},
                {"ja", "PPTを圧縮"},
                {"ko", "PPT 압축"},
                {"pt", "Compactar PPT"},
                {"ru", "Сжать PPT"},
                {"th", "บีบอัด PPT"},
                {"vi", "Nén PPT"},
                {"zh", "压缩PPT"}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // Shown only when every selected file is .pptx or .ppt.
            itemMenu.Click += (sender, e) => { RunCommand("win10_pptCompress"); };
            return itemMenu;
        }

        //  文件预览
        private ToolStripMenuItem CreateFilePreviewItem(string language)
        {
            var labels = new Dictionary<string, string>
            {
                {"de", "Vorschauarchiv"},
                {"en", "Preview archive"},
                {"es", "Vista previa del archivo"},
                {"fr", "Aperçu des archives"},
                {"ja", "アーカイブのプレビュー"},
                {"ko", "아카이브 미리보기"},
                {"pt", "Visualizar arquivo"},
                {"ru", "Предварительный просмотр архива"},
                {"th", "ดูตัวอย่างไฟล์เก็บถาวร"},
                {"vi", "Xem trước kho lưu trữ"},
                {"zh", "预览压缩包"}
            };
            var itemMenu = new ToolStripMenuItem
            {
                Text = labels[language],
                Image = MenuIcon
            };
            // Offered together with the three extract items whenever every selected file has an
            // archive extension.
            itemMenu.Click += (sender, e) => { RunCommand("win10_filePreview"); };
            return itemMenu;
        }

        //  运行命令
        private void RunCommand(string commandName)
        {
            try
            {
                // The file is checked again at click time, so a helper removed after the menu was
                // built gives the not-found message instead of a start attempt.
                if (!File.Exists(ExePath))
                {
                    ShowNotFoundMessage();
                    return;
                }

                // Command and paths become one string. For example, "win10_compress" with C:\a.txt
                // and C:\docs gives "win10_compress|C:\a.txt|C:\docs".
                var arg = commandName + "|" + string.Join("|", SelectedItemPaths);
                using (var process = new Process())
                {
                    // The whole string is wrapped in double quotes so the helper receives it as a
                    // single argument even when paths contain spaces.
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = ExePath,
                        Arguments = "\"" + arg + "\""
                    };
                    // Disposing the Process object afterwards only releases this side's handle;
                    // the started helper keeps running on its own.
                    process.Start();
                }
            }
            catch (Exception)
            {
                // Any exception in the block, including a failure to start the process, ends in
                // the restart advice rather than propagating into the shell.
                ShowRestartMessage();
            }
        }

        //  查找进度工具路径
        private string FindExeFullPath()
        {
            var baseDirectory = string.Empty;
            try
            {
                // ChannelIsGalvorio is always false, so only the registry search in the else
                // branch runs.
                if (ChannelIsGalvorio)
                {
                    // A missing key or value yields null here, which later fails Directory.Exists
                    // and triggers the DLL-folder fallback.
                    baseDirectory = Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\NetPowerZip",
                        "InstallLocation", null) as string;
                }
                else
                {
                    // The 64-bit registry view is requested explicitly, so HKLM\SOFTWARE is read
                    // there rather than in the 32-bit redirected branch.
                    using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                               RegistryView.Registry64))
                    {
                        using (var software = localMachine?.OpenSubKey("SOFTWARE\\evdavo"))
                        {
                            if (software != null)
                            {
                                foreach (var item in software.GetSubKeyNames())
                                {
                                    // Subkey names are lowercased and compared with one fixed
                                    // string, so any casing of that name matches.
                                    if (item.ToLower().Equals("zip解压缩(标准版)"))
                                    {
                                        using (var subItem = software.OpenSubKey(item))
                                        {
                                            // A missing Path value becomes an empty string. The
                                            // loop stops only when the helper file exists in that
                                            // folder; otherwise baseDirectory keeps the last value
                                            // read and the scan continues.
                                            baseDirectory = subItem.GetValue("Path") as string ?? string.Empty;
                                            if (File.Exists(Path.Combine(baseDirectory, "PictureZipMaster.exe")))
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // When no usable folder came from the registry, the folder holding this assembly
                // is used instead.
                if (!Directory.Exists(baseDirectory))
                {
                    // 获取DLL的绝对路径
                    string dllFullPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                    // 获取EXE所在的文件夹路径
                    baseDirectory = Path.GetDirectoryName(dllFullPath);
                }
            }
            catch (Exception e)
            {
                // On any exception the message is shown and the method still returns a combined
                // path, so a failed lookup can leave a relative path that the later File.Exists
                // checks reject.
                MessageBox.Show(e.Message);
            }

            // The returned path always ends in the helper's file name, whichever folder was
            // chosen.
            return Path.Combine(baseDirectory, "PictureZipMaster.exe");
        }

        //  显示重启电脑提醒
        private void ShowRestartMessage()
        {
            // This method looks up the language itself instead of taking it as a parameter, so it
            // is also reached from the catch block without relying on CreateMenu.
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            var restartMessages = new Dictionary<string, string>
            {
                {
                    "de", "Bitte starten Sie den Computer oder Windows Explorer neu, um die Rechtsklick-Verknüpfungsfunktion wiederherzustellen."
                },
                {
                    "en", "Please restart the computer or Windows Explorer to restore the right-click shortcut function."
                },
                {
                    "es", "Reinicie la computadora o el Explorador de Windows para restaurar la función de acceso directo del botón derecho."
                },
                {
                    "fr", "Veuillez redémarrer l'ordinateur ou l'Explorateur Windows pour restaurer la fonction de raccourci du clic droit."
                },
                {
                    "ja",
                    "コンピュータまたはWindowsエクスプローラを再起動して、右クリックショートカット機能を復元してください。"
                },
                {
                    "ko",
                    "마우스 오른쪽 버튼 클릭 바로 가기 기능을 복원하려면 컴퓨터 또는 Windows 탐색기를 다시 시작하십시오."
                },
                {
                    "pt", "Reinicie o computador ou o Windows Explorer para restaurar a função de atalho do botão direito."
                },
                {
                    "ru",
                    "Пожалуйста, перезагрузите компьютер или проводник Windows, чтобы восстановить функцию быстрого щелчка правой кнопкой мыши."
                },
                {
                    "th", "โปรดรีสตาร์ทคอมพิวเตอร์หรือ Windows Explorer เพื่อคืนค่าฟังก์ชันทางลัดคลิกขวา"
                },
                {
                    "vi",
                    "Vui lòng khởi động lại máy tính hoặc Windows Explorer để khôi phục chức năng phím tắt khi nhấp chuột phải."
                },
                {"zh", "请重新启动电脑或Windows资源管理器，即可恢复右键快捷功能。"}
            };
            // Unknown language codes fall back to English so the indexer cannot throw inside the
            // error path.
            if (!restartMessages.ContainsKey(language))
                language = "en";
            MessageBox.Show(restartMessages[language]);
        }

        //  进度工具不存在提示
        private void ShowNotFoundMessage()
        {
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            var messages = new Dictionary<string, string>
            {
                {"de", "Ausführbare Datei nicht gefunden"},
                {"en", "Executable not found"},
                {"es", "Ejecutable no encontrado"},
                {"fr", "Exécutable non trouvé"},
                {"ja", "実行可能ファイルが見つかりません"},
                {"ko", "실행 파일을 찾을 수 없음"},
                {"pt", "Executável não encontrado"},
                {"ru", "Исполняемый файл не найден"},
                {"th", "ไม่พบปฏิบัติการ"},
                {"vi", "Không thể thực thi"},
                {"zh", "未找到可执行文件"}
            };
            // Same English fallback as the restart message, keeping this lookup from throwing.
            if (!messages.ContainsKey(language))
                language = "en";
            MessageBox.Show(messages[language]);
        }

        //  菜单图标
        private Image GetMenuIcon()
        {
            // Without the executable there is nothing to extract, and items are shown without an
            // image.
            if (!File.Exists(ExePath)) return null;
            // The target size follows the system small-icon metric, which is 16x16 at 96 DPI and
            // larger on scaled displays.
            var smallIconSize = SystemInformation.SmallIconSize;
            var phiconLarge = new IntPtr[1];
            // Only the first large icon (index 0, one icon) is requested; small icons are skipped
            // by passing null.
            ExtractIconEx(ExePath, 0, phiconLarge, null, 1);
            Image menuIcon;
            using (var icon = Icon.FromHandle(phiconLarge[0]))
            using (var bitmap = icon.ToBitmap())
                menuIcon = bitmap.GetThumbnailImage(smallIconSize.Width, smallIconSize.Height, null, IntPtr.Zero);
            // Icon.FromHandle does not take ownership of the native handle, so it is destroyed
            // here explicitly after the managed objects are gone.
            DestroyIcon(phiconLarge[0]);
            return menuIcon;
        }
    }
}
