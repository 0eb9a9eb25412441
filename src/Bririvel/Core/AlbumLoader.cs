using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.IO;
using System.Xml;
using System.Collections;
using System.Reflection;

using System.Drawing;



using Bririvel.com.bririvel.music;
using Microsoft.Win32;


using Bririvel.Properties;



namespace Bririvel.Core
{
    public class AlbumLoader 
    {
        private String path ;
        public ArrayList lesAlbums;
        private bool forcedelete;
        

        #region building DataBase
        private void parseDir(String dir)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(dir);

                bool foundfiles = false;
                FileInfo[] tmpFileInfo;
                foreach ( string typ in Global.g_FileTypes)
                {
                    tmpFileInfo = di.GetFiles("*" + typ);
                    foreach (FileInfo fi in tmpFileInfo)
                    {
                        foundfiles = true;
                        break;
                    }
                    if (foundfiles)
                        break;
                }

               

                if (foundfiles )
                {
                    Album a = new Album(dir);                    

                    a.guid = Guid.NewGuid();
                    lesAlbums.Add(a);

                        
                }
                {
                    DirectoryInfo[] listDi;
                    listDi = di.GetDirectories();
                    foreach (DirectoryInfo e in listDi)
                    {
                        parseDir(e.FullName);
                    }
                }
            }
            catch (Exception e)
            {
                ;
            }
            
        }


        public void  GenerateThumbnail(string origFileName, string thumbFileName, System.Drawing.Imaging.ImageFormat imgFormat, int w, int h)
        {
            
            using (Image img = Image.FromFile(origFileName.Replace('\\', Path.DirectorySeparatorChar)))
            ImageHelper.ImageToFile(img, imgFormat, thumbFileName);
            return;
        }

         public void  GenerateThumbnail2(string origFileName, string thumbFileName, System.Drawing.Imaging.ImageFormat imgFormat, int w, int h)
        {
            
            Image img = Image.FromFile(origFileName);

            float percentWidth = 0F;
            float percentHeight = 0F;
            int newWidth;
            int newHeight;
            if (img.Width > img.Height)
            {
                newWidth = w;
                percentWidth = ((float)w / (float)img.Width);
                newHeight = Convert.ToInt32(img.Height * percentWidth);
                
            }
            else
            {
                newHeight = h;
                percentHeight = ((float)h / (float)img.Height);
                newWidth = Convert.ToInt32(img.Width * percentHeight);
                
            }
            Image newImage = new Bitmap(newWidth, newHeight, img.PixelFormat);
            Graphics g = Graphics.FromImage(newImage);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            Rectangle destRect = new Rectangle(0, 0, newWidth, newHeight);
            g.DrawImage(img,destRect);
            newImage.Save(thumbFileName, imgFormat);
            g.Dispose();
            newImage.Dispose();
            img.Dispose();
            return;
            
           
            
        }

        public void AlbumArtToThumbnails(Microsoft.DirectX.Direct3D.Device device)
        {
            for (int i = 0; i < lesAlbums.Count; i++)
            {
                Global.g_refresh_percent = 100 * i / lesAlbums.Count;
                Album a = (Album)lesAlbums[i];
               
                String origpath = a.path + "\\folder.jpg";
                
                try
                {
                    string pathTexture = Global.g_basepath + "\\data\\" + a.guid.ToString() + ".jpg";
                    GenerateThumbnail(origpath, pathTexture, System.Drawing.Imaging.ImageFormat.Jpeg, Settings.Default.TextureSize, Settings.Default.TextureSize);
                }
                catch (Exception e)
                {
                    ;
                }
                
            }
        }

        public void parseAlbums()
        {
            for (int i = 0; i < lesAlbums.Count; i++)
            {
                
                Album a = (Album)lesAlbums[i];
                a.getSongs();
                
            }
        }


        public AlbumLoader(Microsoft.DirectX.Direct3D.Device device, bool forcedelete)
        {
           
            this.forcedelete = forcedelete;
            
        }

       
        
        
        public void OnCreateDevice()
        {

            path = Global.g_basepath + "\\data\\albums.xml";

            lesAlbums = new ArrayList();
            bool loaded = false;
            if (File.Exists(path) && forcedelete==false)
            {
                try
                {
                    loadFromXml(path);
                    loaded = true;
                }
                catch (Exception e)
                {
                    loaded = false;
                    lesAlbums.Clear();
                    lesAlbums = new ArrayList();
#if DEBUG
                    MessageBox.Show("Can't read files");
#endif
                }
            }
            if (loaded == false || forcedelete==true)
            {
                try
                {
                    Directory.Delete(Global.g_basepath + "\\data",true);
                    Directory.CreateDirectory(Global.g_basepath + "\\data");
                }
                catch (Exception e)
                {
                    ;
                }
                String s=Settings.Default.Directories;

                String[] dirs=s.Split(';');

                if (dirs.Length== 0 || (dirs.Length == 1 && dirs[0].Equals(""))) //if user didn't select a music directory , we suppose it the content music directory
                {
                    parseDir(Global.g_basepath + "\\content\\music");
                }

                 foreach(String d in dirs){
                    parseDir(d);    
                    }

                 parseAlbums();
                 AlbumArtToThumbnails(Global.g_device);

                saveToXml();

                lesAlbums = new ArrayList();
                loadFromXml(path);

            }

        }

        #endregion

        #region get existing albums
        internal Album FindAlbum(String search)
        {
            search = search.ToLower();
            foreach (Album a in lesAlbums)
            {
                if(a.name!=null)
                {
                    String s=a.name.ToLower();
                    if(s.Contains(search))
                    {
                        return a;
                    }
                }
                if (a.artist != null)
                {
                    String s = a.artist.ToLower();
                    if (s.Contains(search))
                    {
                        return a;
                    }
                }
                if (a.fullname != null)
                {
                    String s = a.fullname.ToLower();
                    if (s.Contains(search))
                    {
                        return a;
                    }
                }
            }
            return null;
        }
        internal SongType.Song FindSong(String search,ref Album resalbum)
        {
            search = search.ToLower();
            foreach (Album a in lesAlbums)
            {             
               

                foreach(SongType.Song s in a.songs)
                {
                    String t=s.Name;
                    t = t.ToLower();
                    if(t.Contains(search))
                    {
                        resalbum=a;
                        return s;
                    }
                    
                }
            }

            return null;
        }

       
        private void loadFromXml(String path)
        {
            AlbumPlaylist albumplaylist = new AlbumPlaylist();
            lesAlbums.Add(albumplaylist);
            Global.g_albumPlaylist = albumplaylist;

            decimal nbrPromoAlbums = Settings.Default.NbrSuggestedAlbum;
            nbrPromoAlbums = 7;

            MusicWebService isAlive2ws = new MusicWebService();

            



            try
            {

                if (Settings.Default.NbrUse == 0)
                {
                    // you never use this application, give it enough time to retreive our promotions
                    isAlive2ws.Timeout = 10000; // wait for 10 seconds after this state we stop
                }
                else
                {
                    // you're already using this application, let it not be forever blocked
                    isAlive2ws.Timeout = 3000; // wait for 3 seconds after this state we stop
                }

                string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                Global.g_isAlive2 = isAlive2ws.IsAlive2(version,Settings.Default.NbrUse);
            }
            catch
            {
                Global.g_isAlive2 = new IsAlive2Reponse();
                Global.g_isAlive2.newversion = false;
                Global.g_isAlive2.showmusic = false;
            }


            if (Global.g_isAlive2.showmusic == true)
            {
                for (int i = 0; i < nbrPromoAlbums; i++)
                {
                    AlbumPromo ap = new AlbumPromo(i);
                    lesAlbums.Add(ap);
                }
            }


            XmlTextReader xmlr=null;
            int adInterval = 11;
            int alternateloop = 9999;
            try
            {



                 xmlr = new XmlTextReader(path); //pass the path of the xml document
                 xmlr.XmlResolver = null;
                 xmlr.WhitespaceHandling = WhitespaceHandling.None;
                while (xmlr.Read())  //Parse the file and display each of the nodes.
                {

                    if (xmlr.NodeType == XmlNodeType.Element)
                    {
                        if (xmlr.Name == "album")
                        {
                            // alternates albums and ad spots
                            alternateloop++;
                            if (alternateloop > adInterval)
                            {
                                alternateloop = 0;
                                AlbumAd aa = new AlbumAd();
                                lesAlbums.Add(aa);
                            }

                            Album a = new Album();

                            while (xmlr.Read() && !(xmlr.NodeType == XmlNodeType.EndElement && xmlr.Name == "album"))
                            {
                                if (xmlr.NodeType == XmlNodeType.Element)
                                {



                                    if (xmlr.Name == "guid")
                                    {
                                        xmlr.Read();
                                        a.guid = new Guid(xmlr.Value);
                                    }
                                    if (xmlr.Name == "name")
                                    {
                                        xmlr.Read();
                                        a.name = xmlr.Value;
                                    }

                                    if (xmlr.Name == "artist")
                                    {
                                        xmlr.Read();
                                        a.artist = xmlr.Value;

                                    }

                                    if (xmlr.Name == "path")
                                    {
                                        xmlr.Read();
                                        a.path = xmlr.Value;

                                    }

                                    if (xmlr.Name == "song")
                                    {
                                        SongType.FileSong song = new SongType.FileSong();
                                        while (xmlr.Read() && !(xmlr.NodeType == XmlNodeType.EndElement && xmlr.Name == "song"))
                                        {
                                            if (xmlr.NodeType == XmlNodeType.Element && xmlr.Name == "name")
                                            {
                                                xmlr.Read();
                                                song.Name = xmlr.Value;
                                            }

                                            if (xmlr.NodeType == XmlNodeType.Element && xmlr.Name == "path")
                                            {
                                                xmlr.Read();
                                                song.Path = xmlr.Value;

                                            }
                                        }

                                        a.songs.Add(song);
                                    }

                                }

                            }
                            a.computeFullName();

                            lesAlbums.Add(a);
                        }
                    }

                }
            }
            catch(Exception e)
        {
               // A file that can't be read whole is rebuilt by OnCreateDevice.
               throw;

        }
            finally
            {
                xmlr.Close();
            }
            LoadCustomPlaylists();
        }
        private void LoadCustomPlaylists() {
            path = Global.g_basepath + "\\CustomPlaylists\\";
            Directory.CreateDirectory(path);
            DirectoryInfo di = new DirectoryInfo(path);
            FileInfo[] fiArr = di.GetFiles("*.m3u");

            foreach (FileInfo fri in fiArr) {
                AlbumCustomPlaylist acp = new AlbumCustomPlaylist(fri);
                lesAlbums.Add(acp);
            }
        }

        private void saveToXml()
        {
            XmlTextWriter xtw = new XmlTextWriter(path, System.Text.Encoding.UTF8);
            xtw.Formatting = Formatting.Indented;
            xtw.Indentation = 3;
            xtw.IndentChar = ' ';

            xtw.WriteStartDocument(true);
            xtw.WriteStartElement("root");
            WriteAlbums(xtw);
            xtw.WriteEndElement();

            xtw.WriteEndDocument();

           
            xtw.Close();

        }

        private void WriteAlbums(XmlTextWriter xtw)
        {
            foreach (Album a in lesAlbums)
            {
                WriteAlbum(a, xtw);
            }

        }

        private void WriteAlbum(Album album, XmlTextWriter xtw)
        {
            xtw.WriteStartElement("album");
            xtw.WriteElementString("guid", album.guid.ToString());
            xtw.WriteElementString("name", album.name);
            xtw.WriteElementString("artist", album.artist);
            xtw.WriteElementString("path", album.path);

            foreach (SongType.FileSong s in album.songs)
            {
                WriteSong(s, xtw);
            }
            xtw.WriteEndElement();

        }

        private void WriteSong(SongType.FileSong song, XmlTextWriter xtw)
        {

            xtw.WriteStartElement("song");
            xtw.WriteElementString("name", song.Name);
            xtw.WriteElementString("path", song.Path);
            xtw.WriteEndElement();


        }


        #endregion
        #region control du defilement des albums

        internal int AffichePlaylist(Album album)
        {
            Type playlistType = Type.GetType("Bririvel.Core.AlbumPlaylist");
            for (int i = 0; i < lesAlbums.Count; i++)
            {

                if (lesAlbums[i].GetType() == playlistType)
                {
                    lesAlbums.RemoveAt(i);
                    break;
                }
            }
            for (int i = 0; i < lesAlbums.Count; i++)
            {
                if (lesAlbums[i] == album)
                {
                    lesAlbums.Insert(i, Global.g_albumPlaylist);
                    Console.WriteLine("i =" + i + "1");


                    return i;
                }
            }
            return 0;
        }

        internal Album getModuloAlbum(int index)
        {
           if(lesAlbums!=null&&lesAlbums.Count>0)
                return (Album)lesAlbums[index % lesAlbums.Count];
           else
               return null;
        }
        #endregion
    }

    
}
