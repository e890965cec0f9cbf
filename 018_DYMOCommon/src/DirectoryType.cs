using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace DYMO.Common
{
    /// <summary>
    /// Folder tree node filled at construction to LevelsToRecurse levels, skipping hidden folders
    /// and reparse points so link loops are not followed.
    /// </summary>
    public class DirectoryType : FileComponent
    {
        public DirectoryType(string rootDir, bool directoriesOnly, int levelsToRecurse) 
        {
            DirectoriesOnly = directoriesOnly;
            LevelsToRecurse = levelsToRecurse;
            var stripped = StripTrailingSlashes(rootDir);
            // The name is the last segment after backslashes; trailing slashes are stripped first
            // so "C:\a\" gives "a".
            FileName = stripped.Split(new char[] { @"\"[0]}).Last();
            RootDirectory = rootDir;
            ModifiedTime = Directory.GetCreationTime(rootDir);
            ParseAndFill(rootDir, this, levelsToRecurse);
            ChildrenExpanded = false;
        }

        public bool ChildrenExpanded { get; set; }

        public DirectoryType()
        {
        }

        public DirectoryType(string rootDir): this(rootDir, false) 
        {
        }

        public DirectoryType(string rootDir, bool directoriesOnly) : this(rootDir, directoriesOnly, 1) 
        {
        }

        public int LevelsToRecurse { get; set; }


        protected void ParseAndFill(string path, DirectoryType parent, int recurseLevel)
        {
            // Zero levels means the node is not filled at all.
            if (recurseLevel > LevelsToRecurse || LevelsToRecurse == 0) {
                return;
            }

       
            try {
                foreach (string directory in DirectoryManager.GetDirectories(path, "*") ) {
                    var info = new DirectoryInfo(directory);
                    if ((info.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint && (info.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden) {
                        // The child gets the remaining depth, so each deeper level shrinks the
                        // budget by recurseLevel.
                        var child = new DirectoryType(directory, DirectoriesOnly, LevelsToRecurse-recurseLevel);
                        parent.AddChild(child);
                    }
                }
            } catch (UnauthorizedAccessException) {
            }

            if (!DirectoriesOnly) {
                try {
                    var files = DirectoryManager.GetFiles(path, "*");
                    foreach( string file in files ) {
                        try {
                            var child = new FileType(file);
                            parent.AddChild(child);
                        } catch( FileNotFoundException) {
                        }
                    }
                } catch (UnauthorizedAccessException) {
                }
            }
        }

        /// <summary>
        /// Refills each child folder two levels deep; this also sets this node's LevelsToRecurse to
        /// 2.
        /// </summary>
        public void Expand() 
        {
            foreach( FileComponent child in Children) {
                var temp = child as DirectoryType;
                if (temp != null) {
                    temp.Children.Clear();
                    LevelsToRecurse = 2;
                    ParseAndFill(temp.RootDirectory, temp, LevelsToRecurse);
                }
            }
            ChildrenExpanded = true;
        }

        public List<FileType> TopLevelFiles
        {
            get {
                var res = new List<FileType>();
                foreach(FileComponent fc in Children) {
                    if (fc is FileType) {
                        res.Add(fc as FileType);
                    }
                }
                return res;
            }
        }

        public static XmlSchema GetSchema()
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var str = "DYMO.Common.Resources.FileList.xsd";
            var stream = assembly.GetManifestResourceStream(str);
            var res = XmlSchema.Read(stream, null);
            return res;
        }

        public static void ValidateDoc(XmlDocument doc) {
            doc.Schemas.Add(GetSchema());
            // Any validation error or warning is thrown as an exception, so the first problem
            // stops validation.
            doc.Validate((object sender, ValidationEventArgs e) => {
                throw e.Exception;
            });
        }

    }
}
