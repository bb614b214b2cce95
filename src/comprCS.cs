using System;
using System.Text;
using System.IO;

using zlib;

namespace GMDL
{
    /// <summary>
    /// Packs every file of a directory into one geodata.dat: a fixed 43-byte index record per file,
    /// a "#####" end tag, then each file's zlib-compressed bytes in index order. decompr reverses
    /// this.
    /// </summary>
    class comprCS
    {

        // there is a hardcoded limit on the number of Zip Centers (files) we can allow with the way this output file is written.  If more are present, it will just crash
        private int MAXZIP = 20000;

        public comprCS()
        {
        }

        /// <summary>
        /// Always returns 0, so failures surface only as exceptions. geodata.dat is opened with
        /// CreateNew, so the call throws if that file already exists in dir_name.
        /// </summary>
        public int compr(string dir_name, bool no_zip, string alt_zip_type, string alt_zip_loc)
        {
            DirectoryInfo d = new DirectoryInfo(dir_name);

            // this is the number of distinct zipcodes processed
            int i = 0;

            // this is the array to hold the zipcodes to be put into the final *.dat file
            string[] name = new string[MAXZIP];

            // this is the array to hold the city for each zip code
            string[] city = new string[MAXZIP];

            // this is the array to hold the state for each zip code
            string[] state = new string[MAXZIP];

            // this is the length of each file that when added to the previous file length is the offset where the next file should start
            long[] fileSize = new long[MAXZIP];

            // this is the array to hold the latitude for each zip code center
            long[] latitude = new long[MAXZIP];

            // this is the array to hold the longitude for each zip code center
            long[] longitude = new long[MAXZIP];


            //Now put all these in a table so we can sort them and identify dups, then we will build the data.bin file
            FileInfo FI;
            string zip, state1, city1;
            int l;
            // The listing is taken before any ".new" file is written, so this loop does not pick
            // up its own output. ".new" files left from an earlier run are listed and processed
            // like any other file.
            FileInfo[] fileInfoList = d.GetFiles();
            foreach (FileInfo FI1 in fileInfoList)
            {
                FI = FI1;
                zip = FI.FullName;

                // The return value is ignored. A file with no non-blank lines leaves latitude[i]
                // and longitude[i] at 0.
                zip_center(zip, ref latitude[i], ref longitude[i]);
                // get_city_state takes state before city, so city[i] receives the two-letter
                // region code and state[i] the city name. The header writes them in exactly that
                // order.
                get_city_state(FI.Name, ref city[i], ref state[i], no_zip, alt_zip_type, alt_zip_loc);

                // The compressed copy sits beside its source and is read back by name when the
                // payloads are appended.
                compressFile(zip, zip + ".new");
                name[i] = FI.Name;

                //fileSize[i] will be the offset of the file, which is easier to add here before the IndexOf command adds the info file length.
                fileSize[i] = new FileInfo(zip + ".new").Length;
                i++;
            }
            //i now has the value of the total number of distinct zip codes.

            // creat a BinaryWriter wr
            BinaryWriter wr = new BinaryWriter(new FileStream(dir_name + "/geodata.dat", FileMode.CreateNew));

            //offset to next file is 43bytes * num_files + 5
            long offset = i * 43 + 5;

            //Create a header that will identify each zip code.  The file index will be first
            for (l = 0; l < i; l++)
            {
                // Write(char[]) adds no length prefix, so the fields are fixed width only if the
                // name is 5 characters, the code 2 and the city padded to 20. That gives
                // 5+4+4+2+20+4+4 = 43 bytes, which matches the offset formula and the widths
                // decompr reads back. It also needs one byte per character under the writer's
                // default UTF-8 encoding.
                wr.Write(name[l].ToCharArray());
                wr.Write(Convert.ToInt32(latitude[l]));
                wr.Write(Convert.ToInt32(longitude[l]));
                wr.Write(city[l].ToCharArray());
                // Despite the variable name this is the city. It is trimmed, cut to 20 and
                // space-padded to exactly 20, so "SPRINGFIELD" gets 9 trailing spaces.
                string formatCity = state[l].Trim();
                if (formatCity.Length > 20) formatCity = formatCity.Substring(0, 20);
                formatCity = formatCity + new string(' ', 20 - formatCity.Length);
                wr.Write(formatCity.ToCharArray());
                // Convert.ToInt32 throws OverflowException for a size or offset above
                // int.MaxValue, which caps the packed file at about 2 GB.
                wr.Write(Convert.ToInt32(fileSize[l]));
                // Offsets count from the start of geodata.dat. With three files of 100, 200 and 50
                // bytes, the index ends at 3*43+5 = 134, so the offsets are 134, 234 and 434.
                wr.Write(Convert.ToInt32(offset));
                offset = offset + fileSize[l];
            }

            //add the end of index tag of 5 #'s
            wr.Write("#####".ToCharArray());

            //Now we stick all those compressed zip records into the datafile.
            for (l = 0; l < i; l++)
            {
                // Payloads must follow the same order as the index, because the offsets were
                // accumulated in that order.
                wr.Write(File.ReadAllBytes(dir_name + "/" + name[l] + ".new"));
            }

            //close the file
            wr.Close();

            return 0;
        }

        /// <summary>
        /// Averages the coordinate pairs of every non-blank line into lat and lon and returns 1. It
        /// returns -1 and leaves lat and lon untouched when there are none.
        /// </summary>
        private int zip_center(string path, ref long lat, ref long lon)
        {
            StreamReader sr = new StreamReader(path);
            long latitude = 0;
            long longitude = 0;
            long num_zips = 0;

            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine().Trim();

                // make sure line is not blank
                if (line != "")
                {
                    // remove first 3 sections, 2 commas and 1 double quote to get the geometry
                    line = line.Substring(line.LastIndexOf(",") + 1, line.Length - 1 - line.LastIndexOf(","));

                    // if longitude is negative MapPoint made the longitude first to avoid confusion, so reverse them
                    int split = line.LastIndexOf("+");
                    // The split is at the later of the last '+' and the last '-', so a sign on the
                    // first number stays with it. "-8712345+4123456" splits at index 8 into
                    // -8712345 and 4123456. A last field with no sign after its first character
                    // makes parsing throw.
                    if (split < line.LastIndexOf("-")) split = line.LastIndexOf("-");

                    // long.Parse throws on anything but a signed integer, and nothing here catches
                    // it, so one bad line aborts the whole compr run.
                    longitude = longitude + long.Parse(line.Substring(0, split));
                    latitude = latitude + long.Parse(line.Substring(split + 1, line.Length - 1 - split));
                    num_zips++;

                }
            }
            sr.Close();
            if (num_zips > 0)
            {
                // Integer division truncates toward zero, so sums of -7 and 7 over 2 lines give -3
                // and 3.
                lat = (long)latitude / num_zips;
                lon = (long)longitude / num_zips;
                return 1;
            }
            else return -1;


        }

        /// <summary>
        /// Looks up zip, which is the file name, in the source chosen by alt_zip_type and returns 1
        /// on a match. Otherwise it returns 0 with state "  " and city "", so a missing entry still
        /// yields a 2-character code and a blank 20-character city.
        /// </summary>
        private int get_city_state(string zip, ref string state, ref string city, bool no_zip, string alt_zip_type, string alt_zip_loc)
        {

            StreamReader sr;
            string s;
            int i, j;

            if (alt_zip_type == "SWE")
            {
                sr = new StreamReader(alt_zip_loc, System.Text.Encoding.UTF7);

                //format zip correctly
                while (zip.Length > 0 && zip.Substring(0, 1) == "0") zip = zip.Substring(1, zip.Length - 1);

                while (!sr.EndOfStream)
                {
                    s = sr.ReadLine().Trim();
                    s = FixSwedish(s);
                    // Expected layout is zip, tab, city, tab, region. Only the first two
                    // characters after the second tab are kept. Fewer than two characters there,
                    // or a missing second tab, makes Substring throw.
                    if (s.StartsWith(zip + "\t"))
                    {
                        i = s.IndexOf("\t") + 1;
                        j = s.IndexOf("\t", i);
                        city = s.Substring(i, j - i).ToUpper();

                        //Swedish don't have stats so just use the county in its place
                        state = s.Substring(j + 1, 2).ToUpper();

                        sr.Close();
                        return 1;
                    }
                }
                sr.Close();
            }
            else if (alt_zip_type == "CSV")
            {
                //this allows to to just look for city, state is useless, assume XX
                sr = new StreamReader(alt_zip_loc);

                //format zip correctly
                while (zip.Length > 0 && zip.Substring(0, 1) == "0") zip = zip.Substring(1, zip.Length - 1);

                while (!sr.EndOfStream)
                {
                    s = sr.ReadLine().Trim();
                    // Everything after the first comma is the city. The region is always "XX" for
                    // this source.
                    if (s.StartsWith(zip + ","))
                    {
                        i = s.IndexOf(",") + 1;
                        j = s.Length;
                        city = s.Substring(i, j - i).ToUpper();
                        state = "XX";

                        sr.Close();
                        return 1;
                    }
                }
                sr.Close();
            }
            else if (alt_zip_type == "CAN")
            {
                sr = new StreamReader(alt_zip_loc);

                //format zip correctly
                while (zip.Length > 0 && zip.Substring(0, 1) == "0") zip = zip.Substring(1, zip.Length - 1);

                while (!sr.EndOfStream)
                {
                    s = sr.ReadLine().Trim();
                    // FixCanadian uppercases the line and strips punctuation but keeps "$$$", so
                    // only an upper-case zip can match.
                    s = FixCanadian(s);
                    // Expected layout is zip$$$city$$$province$$$name. A line without the third
                    // "$$$" makes Substring throw.
                    if (s.StartsWith(zip + "$$$"))
                    {
                        i = s.IndexOf("$$$") + 3;
                        j = s.IndexOf("$$$", i);
                        city = s.Substring(i, j - i).ToUpper();

                        i = j + 3;
                        j = s.IndexOf("$$$", i);
                        state = s.Substring(i, j - i).ToUpper();

                        //only want 2 letters aal tate mst be 2 letters
                        if (state == "ALBERTA") state = "AB";
                        else if (state == "BRITISH COLUMBIA") state = "BC";
                        else if (state == "MANITOBA") state = "MB";
                        else if (state == "NEW BRUNSWICK") state = "NB";
                        else if (state == "NEWFOUNDLAND AND LABRADOR") state = "NL";
                        else if (state == "NORTHWEST TERRITORIES") state = "NT";
                        else if (state == "NOVA SCOTIA") state = "NS";
                        else if (state == "NUNAVUT") state = "NU";
                        else if (state == "ONTARIO") state = "ON";
                        else if (state == "PRINCE EDWARD ISLAND") state = "PE";
                        else if (state == "QUEBEC") state = "QC";
                        else if (state == "SASKATCHEWAN") state = "SK";
                        else if (state == "YUKON") state = "YT";

                        //end result must be two chars
                        if (state.Length > 2) state = state.Substring(0, 2);
                        else if (state.Length < 2) state = "XX";


                        // A non-empty fourth field replaces the city read from the second field.
                        i = j + 3;
                        j = s.Length;
                        if (s.Substring(i, j - i) != "") city = s.Substring(i, j - i).ToUpper();

                        sr.Close();
                        return 1;
                    }
                }
                sr.Close();
            }
            else if (!no_zip)
            {
                // This relative path resolves against the process's current directory. Leading
                // zeros are not stripped in this branch.
                sr = new StreamReader("geodata/zip.txt");
                while (!sr.EndOfStream)
                {
                    s = sr.ReadLine().Trim();
                    // No delimiter follows zip in this test, so the first line that merely begins
                    // with it is taken. The city is read from column 9 up to the next comma, and
                    // the region from the two characters after the first comma.
                    if (s.StartsWith(zip))
                    {
                        state = s.Substring(s.IndexOf(",") + 1, 2);
                        city = s.Substring(9, s.IndexOf(",", 9) - 9);

                        sr.Close();
                        return 1;
                    }
                }
                sr.Close();
            }

            state = "  ";
            city = "";
            return 0;
        }

        /// <summary>
        /// Lowercasing first lets one replacement per accented letter cover both cases before
        /// everything is uppercased again.
        /// </summary>
        private string FixSwedish(string source)
        {
            // replace various punctuation with a space
            source = source.ToLower();
            source = source.Replace("'", " ");
            source = source.Replace("-", " ");
            source = source.Replace("&", " ");
            source = source.Replace("/", " ");
            source = source.Replace(":", " ");

            //replace weird characters with normal ones
            source = source.Replace("à", "a");
            source = source.Replace("ä", "a");
            source = source.Replace("å", "a");
            source = source.Replace("é", "e");
            source = source.Replace("ö", "o");
            source = source.Replace("ü", "u");

            source = source.ToUpper();
            return source;
        }

        private string FixCanadian(string source)
        {
            // replace various punctuation with a space
            source = source.ToLower();
            source = source.Replace(".", "");
            source = source.Replace("'", "");
            source = source.Replace("-", " ");
            source = source.Replace(";", "");
            source = source.Replace("/", " ");
            source = source.Replace("!", "");
            source = source.Replace(",", "");
            source = source.Replace("\u009C", "");
            source = source.Replace("\u0096", "");
            source = source.Replace("(", "");
            source = source.Replace(")", "");

            source = source.Replace("à", "a");
            source = source.Replace("â", "a");
            source = source.Replace("é", "e");
            source = source.Replace("è", "e");
            source = source.Replace("ê", "e");
            source = source.Replace("ë", "e");
            source = source.Replace("ô", "o");
            source = source.Replace("û", "u");
            source = source.Replace("ç", "c");
            source = source.Replace("î", "i");
            source = source.Replace("ï", "i");
            source = source.Replace("ì", "i");


            source = source.ToUpper();
            return source;
        }

        /// <summary>
        /// Compress a single file with zlib using a ZOutputStream
        /// </summary>
        /// <param name="inFile">File you want to compress</param>
        /// <param name="outFile">File name for the compressed file</param>
        private void compressFile(string inFile, string outFile)
        {
            // Open the file as a FileStream object.
            // Open the output file
            FileStream output = new FileStream(outFile, FileMode.Create);

            // Create a ZOutputStream that will compress all written data and send it on to
            //  output FileStream
            ZOutputStream compor = new ZOutputStream(output, zlib.zlibConst.Z_DEFAULT_COMPRESSION);

            // Open the input file as a stream
            FileStream input = new FileStream(inFile, FileMode.Open);

            // Copy the input file to the output, which goes through the compressor and then
            //  onto the file.  When your are done you need to close() the ZOutputStream that
            //  compresses the data.
            CopyStream(input, compor);
            // compor is closed before output so the compressor's final data reaches the file
            // before the file is closed.
            compor.Close();
            output.Close();
            input.Close();

        }

        private void decompressFile(string inFile, string outFile)
        {
            // Open the file as a FileStream object.
            // Open the output file
            FileStream output = new FileStream(outFile, FileMode.Create);

            // Create a ZOutputStream that will decompress all written data and send it on to
            //  output FileStream
            ZOutputStream compor = new ZOutputStream(output);

            // Open the input file as a stream
            FileStream input = new FileStream(inFile, FileMode.Open);

            // Copy the input file to the output, which goes through the decompressor and then
            //  onto the file.  When your are done you need to close() the ZOutputStream that
            //  decompresses the data.
            CopyStream(input, compor);
            compor.Close();
            output.Close();
            input.Close();
        }

        /// <summary>
        /// Copies the contents of one stream into another.
        /// </summary>
        /// <param name="input">The stream to read from.</param>
        /// <param name="output">The stream to write to.</param>
        private static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            // Copies in 2000-byte chunks until Read returns 0. Neither stream is closed here; the
            // caller closes both.
            byte[] buffer = new byte[2000];
            int len;
            while ((len = input.Read(buffer, 0, 2000)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }

        /// <summary>
        /// Reads geodata.dat from dir_name and unpacks every entry into dir_name/geodata. It also
        /// writes index.txt there, with comma-separated fields and each record ended by "\r" alone.
        /// The compressed ".new" copies are kept beside the outputs.
        /// </summary>
        public void decompr(string dir_name)
        {

            string[] name = new string[MAXZIP];
            int[] length = new int[MAXZIP];

            // creat a BinaryReader rd
            BinaryReader rd = new BinaryReader(new FileStream(dir_name + "/geodata.dat", FileMode.Open));

            // make sure there is a directory for decompression
            DirectoryInfo d = new DirectoryInfo(dir_name + "/geodata");
            d.Create();
            // geodata.dat is already open from the parent directory, so only the outputs go into
            // the subdirectory.
            dir_name = dir_name + "/geodata";


            //Create a file to record the details of this data file
            StreamWriter sw = new StreamWriter(dir_name + "/index.txt");
            bool cont = true;
            int l = 0;
            while (cont)
            {
                // Names are read as exactly 5 characters, so a name of "#####" would end the index
                // early. Without the tag, the reads past the end throw EndOfStreamException.
                string test = new string(rd.ReadChars(5));
                if (test != "#####") //if we got enough data for the string
                {
                    name[l] = test;
                    sw.Write(test + ",");
                    sw.Write(rd.ReadInt32().ToString() + ",");
                    sw.Write(rd.ReadInt32().ToString() + ",");
                    sw.Write(new string(rd.ReadChars(2)) + ",");
                    sw.Write(new string(rd.ReadChars(20)).Trim() + ",");
                    length[l] = rd.ReadInt32();
                    sw.Write(length[l].ToString() + ",");
                    sw.Write(rd.ReadInt32().ToString() + "\r");

                    l++;
                }
                else
                {
                    cont = false;
                }
            }
            sw.Close();

            for (int k = 0; k < l; k++)
            {
                // Payloads are read back in index order from the position right after the end tag.
                // The stored offsets go only into index.txt and are not used for seeking.
                File.WriteAllBytes(dir_name + "/" + name[k] + ".new", rd.ReadBytes(length[k]));
                decompressFile(dir_name + "/" + name[k] + ".new", dir_name + "/" + name[k]);
            }
            rd.Close();

        }
    }
}
