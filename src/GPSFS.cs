/*
 * Packs a pyramid of map tile images into a GPSFS container and reads tiles back out of it. A
 * container starts with a 48-byte header: eight magic characters, then start x, start y, minimum
 * zoom, image type and tile count as Int64 values. Next comes one 8-byte index entry per tile plus
 * one end entry, then the tile bytes in index order. The current layout spreads tile bytes over
 * GPSFS and numbered companions GPSFS1, GPSFS2 and so on, each entry holding a file number and an
 * offset; the older layout keeps everything in one file with one Int64 position per entry. Writers
 * fill a DataTable finest grid first, and TotalTiles, the tile getters and the extractors walk the
 * same order, reading a tile's length from the entry that follows it.
 */
namespace GMDL
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Holds no state apart from the split count, so one instance can run any of the methods in
    /// turn; each method opens and closes its own files by path.
    /// </summary>
    internal class GPSFS
    {
        /// <summary>
        /// Number of files a current-layout container is split into: GPSFS itself plus GPSFS1 to
        /// GPSFS4 for the value 5. On success the writers leave exactly that many, creating empty
        /// ones at the end if the tile data ran out first; the readers instead open whatever file
        /// number an index entry names.
        /// </summary>
        private int num_files = 5;

        /// <summary>
        /// Builds a current-layout container from a folder tree of
        /// {scale}x/{row:000}/{scale}x{row:000}{col:000}.{ext} tiles. It returns false without
        /// writing when map_dir is missing or already holds GPSFS. If any step inside the try
        /// throws, it deletes GPSFS and GPSFS1 onward and returns false.
        /// </summary>
        public bool CreateGPSFS(string map_dir)
        {
            bool success = true;
            if (!new DirectoryInfo(map_dir).Exists)
            {
                success = false;
            }
            else if (new FileInfo(map_dir + @"\GPSFS").Exists)
            {
                success = false;
            }
            if (success)
            {
                // Opened before the try, so a failure to create GPSFS here propagates to the
                // caller instead of turning into a false result.
                BinaryWriter binaryWriter = new BinaryWriter(new FileStream(map_dir + @"\GPSFS", FileMode.CreateNew));
                try
                {
                    // A value of -1 for both start coordinates marks a container built without
                    // coords.txt; the extractors write coords.txt back only when both are
                    // non-negative.
                    long start_x = -1L;
                    long start_y = -1L;
                    long min_zoom = 0L;
                    long map_type = -1L;
                    long gpsfs_total_tiles = -1L;
                    DataTable dataTable = new DataTable();
                    if (new FileInfo(map_dir + @"/coords.txt").Exists)
                    {
                        // Only the first line is read, and it must hold three integers separated
                        // by single spaces. Example: "1234 5678 3" has its first space at 4 and
                        // its second at 9, giving start_x 1234, start_y 5678 (Substring(5, 4)) and
                        // min_zoom 3 (Substring(10, 1)).
                        StreamReader streamReader = new StreamReader(map_dir + @"/coords.txt");
                        string coords = streamReader.ReadLine();
                        streamReader.Close();
                        start_x = long.Parse(coords.Substring(0, coords.IndexOf(" ")));
                        start_y = long.Parse(coords.Substring(coords.IndexOf(" ") + 1, coords.IndexOf(" ", coords.IndexOf(" ") + 1) - 1 - coords.IndexOf(" ")));
                        min_zoom = long.Parse(coords.Substring(coords.IndexOf(" ", coords.IndexOf(" ") + 1) + 1, coords.Length - 1 - coords.IndexOf(" ", coords.IndexOf(" ") + 1)));
                    }

                    int largest_scale = 0;
                    // Each subfolder whose name ends in x gives a scale once the x is removed, and
                    // the largest sets the grid sizes: folders 1x, 2x and 4x give 4. A matching
                    // name whose remaining text is not an integer makes int.Parse throw, which
                    // fails the build.
                    foreach (DirectoryInfo directoryInfo in new DirectoryInfo(map_dir).GetDirectories("*x"))
                    {
                        if (int.Parse(directoryInfo.Name.Replace("x", "")) > largest_scale)
                        {
                            largest_scale = int.Parse(directoryInfo.Name.Replace("x", ""));
                        }
                    }
                    string tileType = "png";
                    if (largest_scale > 0)
                    {
                        // The image type is decided from the first row folder of the coarsest
                        // scale alone. Any .jpg there makes every tile path below use .jpg;
                        // otherwise every path uses .png.
                        if (new DirectoryInfo(new DirectoryInfo(map_dir).FullName + "/" + largest_scale.ToString() + "x/000").GetFiles("*.jpg").Length > 0)
                        {
                            tileType = "jpg";
                        }
                    }
                    else
                    {
                        // With no scale folder, parsing this non-numeric text throws
                        // FormatException, and the catch then deletes the partial GPSFS and
                        // returns false.
                        largest_scale = int.Parse("Need an error thrown");
                    }
                    if (tileType == "png")
                    {
                        map_type = 0L;
                    }
                    else
                    {
                        map_type = 1L;
                    }
                    // For largest_scale 4 this is 4 + 16 + 64 = 84 tiles, the count written to the
                    // header and used to size the index.
                    gpsfs_total_tiles = TotalTiles(largest_scale);

                    // Eight chars written with BinaryWriter's default UTF-8 encoding take one byte
                    // each. With the five Int64 fields that follow, the header is exactly 48
                    // bytes, and the tile count sits at byte 40, where GetGPSFStileReverse reads
                    // it.
                    binaryWriter.Write('G');
                    binaryWriter.Write('P');
                    binaryWriter.Write('S');
                    binaryWriter.Write('F');
                    binaryWriter.Write('S');
                    binaryWriter.Write('V');
                    binaryWriter.Write('0');
                    binaryWriter.Write('1');
                    binaryWriter.Write(start_x);
                    binaryWriter.Write(start_y);
                    binaryWriter.Write(min_zoom);
                    binaryWriter.Write(map_type);
                    binaryWriter.Write(gpsfs_total_tiles);
                    // Location holds the source path, or empty text for a missing tile, and Size
                    // holds its byte length; IDXfile and IDXoffset become the index entry once the
                    // split is planned.
                    dataTable.Columns.Add("Location", typeof(string));
                    dataTable.Columns.Add("Size", typeof(int));
                    dataTable.Columns.Add("IDXfile", typeof(int));
                    dataTable.Columns.Add("IDXoffset", typeof(int));
                    long gpsfs_total_file_size = 0L;
                    // The finest grid comes first. For largest_scale 4 this visits 8x8 cells at
                    // scale 1, 4x4 at scale 2 and 2x2 at scale 4, 84 rows in all, which matches
                    // TotalTiles(4) when largest_scale is a power of two.
                    for (int scale = 1; scale <= largest_scale; scale *= 2)
                    {
                        for (int row = 0; row < largest_scale * 2 / scale; row++)
                        {
                            for (int col = 0; col < largest_scale * 2 / scale; col++)
                            {
                                DataRow dataRow = dataTable.NewRow();
                                // Example for scale 2, row 3, col 5 with png tiles:
                                // {map_dir}/2x/003/2x003005.png.
                                FileInfo fileInfo = new FileInfo(map_dir + "/" + scale.ToString() + "x/" + row.ToString("000") + "/" + scale.ToString() + "x" + row.ToString("000") + col.ToString("000") + "." + tileType);

                                if (fileInfo.Exists)
                                {
                                    dataRow["Location"] = fileInfo.FullName;
                                    dataRow["Size"] = fileInfo.Length;
                                    gpsfs_total_file_size += fileInfo.Length;
                                }
                                else
                                {
                                    // A missing tile still gets a row so the index keeps one entry
                                    // per grid cell, and its zero size leaves the following
                                    // offsets unchanged.
                                    dataRow["Location"] = "";
                                    dataRow["Size"] = 0;
                                }
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                    }

                    // This end row follows the last tile so readers can size that tile from the
                    // entry after it. As a row with no Location it receives minus the last tile's
                    // size as its offset.
                    DataRow endRow = dataTable.NewRow();
                    endRow["Location"] = "";
                    endRow["Size"] = 8;
                    dataTable.Rows.Add(endRow);
                    int file_index = 0;
                    // Target bytes per data file, the total tile size split evenly over num_files.
                    // Example: 10,000,000 bytes of tiles gives 2,000,000 per file.
                    int data_size = Convert.ToInt32(gpsfs_total_file_size / num_files);
                    // Tile data in GPSFS starts after the header and an index of gpsfs_total_tiles
                    // + 1 entries of 8 bytes each; for 84 tiles that is 48 + 85 * 8 = 728. Because
                    // these bytes count toward the target, the first file holds less tile data
                    // than the others.
                    int file_pos = 48 + (Convert.ToInt32(gpsfs_total_tiles) + 1) * 8;
                    int last_size = 0;
                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        // The move to the next file happens before a row, once the current file
                        // has passed the target, and never beyond file num_files - 1, so the last
                        // file takes whatever remains. The row that triggers the move starts at
                        // offset 0 in the new file.
                        if (file_pos > data_size && file_index + 1 < num_files)
                        {
                            file_pos = 0;
                            file_index++;
                        }
                        tileRow["IDXfile"] = file_index;
                        // A missing tile stores minus the previous row's size, or -1 when that
                        // size is 0 (the first row, or a previous row that was also missing).
                        // Readers only use these values as the entry after a present tile, where
                        // they give that tile's length: a 3,000-byte tile followed by a gap yields
                        // -3000.
                        if ((string)tileRow["Location"] == "")
                        {
                            if (last_size == 0)
                            {
                                tileRow["IDXoffset"] = -1;
                            }
                            else
                            {
                                tileRow["IDXoffset"] = -1 * last_size;
                            }
                        }
                        else
                        {
                            tileRow["IDXoffset"] = file_pos;
                        }
                        // last_size and file_pos carry forward, so the offsets of present tiles
                        // are running sums of sizes within the current file.
                        last_size = (int)tileRow["Size"];
                        file_pos += (int)tileRow["Size"];
                    }

                    // The index follows the header directly as one Int32 file number and one Int32
                    // offset per row, end row included, and fills exactly the bytes counted in the
                    // starting file_pos.
                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        binaryWriter.Write((int)tileRow["IDXfile"]);
                        binaryWriter.Write((int)tileRow["IDXoffset"]);
                    }
                    // The writer is still on GPSFS, which is file 0, so tiles assigned to file 0
                    // are written straight after the index.
                    file_index = 0;
                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        if ((string)tileRow["Location"] != "")
                        {
                            // Tiles are written in index order, and a new data file is opened only
                            // when a present tile's file number changes. Because the offsets were
                            // summed in the same order, each tile lands at the offset recorded for
                            // it.
                            if (file_index != (int)tileRow["IDXfile"])
                            {
                                file_index = (int)tileRow["IDXfile"];
                                binaryWriter.Close();
                                binaryWriter = new BinaryWriter(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.CreateNew));
                            }

                            binaryWriter.Write(File.ReadAllBytes((string)tileRow["Location"]));
                        }
                    }

                    // The eight-byte end marker follows the last tile in whichever file it went
                    // to. The end entry's negative offset gives that tile's size, so readers never
                    // count the marker as tile data.
                    binaryWriter.Write('G');
                    binaryWriter.Write('P');
                    binaryWriter.Write('S');
                    binaryWriter.Write('F');
                    binaryWriter.Write('S');
                    binaryWriter.Write('E');
                    binaryWriter.Write('O');
                    binaryWriter.Write('F');

                    // Files after the last one used are created empty, so a successful build
                    // always leaves num_files files.
                    file_index++;
                    while (file_index < num_files)
                    {
                        binaryWriter.Close();
                        binaryWriter = new BinaryWriter(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.CreateNew));
                        file_index++;
                    }
                    binaryWriter.Close();
                }
                catch
                {
                    // Removes GPSFS and each numbered file. FileInfo.Delete does nothing for a
                    // file that is not there, so this covers whatever point the build had reached.
                    binaryWriter.Close();
                    new FileInfo(map_dir + "/GPSFS").Delete();
                    for (int k = 1; k < num_files; k++)
                    {
                        new FileInfo(map_dir + "/GPSFS" + k.ToString()).Delete();
                    }
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Builds a current-layout container from a site-style tree
        /// {map_dir}/{folder}/{x}/{y}.{Ext}, taking the grid position from the arguments instead of
        /// coords.txt and scale folders. X and Y give the top-left cell of the coarsest 2x2 grid,
        /// at level Zoom, and Min_zoom sets how many finer grids lie below it. The failure rules
        /// are the same as in CreateGPSFS.
        /// </summary>
        public bool CreateGPSFSfromSite(string map_dir, int Zoom, int X, int Y, int Min_zoom, string Ext)
        {
            bool success = true;
            if (!new DirectoryInfo(map_dir).Exists)
            {
                success = false;
            }
            else if (new FileInfo(map_dir + @"\GPSFS").Exists)
            {
                success = false;
            }
            if (success)
            {
                BinaryWriter binaryWriter = new BinaryWriter(new FileStream(map_dir + @"\GPSFS", FileMode.CreateNew));
                try
                {
                    DataTable dataTable = new DataTable();
                    // Example: Zoom 5, Min_zoom 3, X 10 and Y 7 give a factor of 4, so start_x is
                    // 40, start_y is 28 and largest_scale is 4. The finest 8x8 grid then covers x
                    // 40 to 47 and y 28 to 35.
                    long start_x = Convert.ToInt64(X * Math.Pow(2.0, Zoom - Min_zoom));
                    long start_y = Convert.ToInt64(Y * Math.Pow(2.0, Zoom - Min_zoom));
                    long min_zoom = Min_zoom;
                    int largest_scale = Convert.ToInt32(Math.Pow(2.0, Zoom - Min_zoom));
                    long map_type;
                    // Any extension other than exactly "png" is recorded as type 1, which the
                    // extractors name .jpg.
                    if (Ext == "png")
                    {
                        map_type = 0L;
                    }
                    else
                    {
                        map_type = 1L;
                    }
                    long gpsfs_total_tiles = TotalTiles(largest_scale);

                    binaryWriter.Write('G');
                    binaryWriter.Write('P');
                    binaryWriter.Write('S');
                    binaryWriter.Write('F');
                    binaryWriter.Write('S');
                    binaryWriter.Write('V');
                    binaryWriter.Write('0');
                    binaryWriter.Write('1');
                    binaryWriter.Write(start_x);
                    binaryWriter.Write(start_y);
                    binaryWriter.Write(min_zoom);
                    binaryWriter.Write(map_type);
                    binaryWriter.Write(gpsfs_total_tiles);
                    dataTable.Columns.Add("Location", typeof(string));
                    dataTable.Columns.Add("Size", typeof(int));
                    dataTable.Columns.Add("IDXfile", typeof(int));
                    dataTable.Columns.Add("IDXoffset", typeof(int));
                    long gpsfs_total_file_size = 0L;
                    int tile_x = Convert.ToInt32(start_x);
                    int tile_y = Convert.ToInt32(start_y);
                    // Folder numbers count down from 17 - Min_zoom for the finest grid. With
                    // Min_zoom 3 the three grids in the example come from folders 14, 13 and 12,
                    // and the coarsest folder is 17 - Zoom.
                    int zoom_dir = 17 - Min_zoom;
                    for (int scale = 1; scale <= largest_scale; scale *= 2)
                    {
                        for (int row = 0; row < largest_scale * 2 / scale; row++)
                        {
                            for (int col = 0; col < largest_scale * 2 / scale; col++)
                            {
                                DataRow dataRow = dataTable.NewRow();
                                // In the example, col 1 and row 2 of the finest grid read
                                // {map_dir}/14/41/30.png.
                                FileInfo fileInfo = new FileInfo(map_dir + "/" + zoom_dir.ToString() + "/" + (tile_x + col).ToString() + "/" + (tile_y + row).ToString() + "." + Ext);
                                if (fileInfo.Exists)
                                {
                                    dataRow["Location"] = fileInfo.FullName;
                                    dataRow["Size"] = fileInfo.Length;
                                    gpsfs_total_file_size += fileInfo.Length;
                                }
                                else
                                {
                                    dataRow["Location"] = "";
                                    dataRow["Size"] = 0;
                                }
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                        // Each coarser grid starts at half the coordinates and one folder number
                        // lower: 40,28 becomes 20,14 and then 10,7, so the last grid starts at X,
                        // Y.
                        tile_x /= 2;
                        tile_y /= 2;
                        zoom_dir--;
                    }

                    // From here the split, index, data and cleanup steps repeat CreateGPSFS line
                    // for line, so both builders produce one layout that the same readers handle.
                    DataRow endRow = dataTable.NewRow();
                    endRow["Location"] = "";
                    endRow["Size"] = 8;
                    dataTable.Rows.Add(endRow);
                    int file_index = 0;
                    int data_size = Convert.ToInt32(gpsfs_total_file_size / num_files);
                    int file_pos = 48 + (Convert.ToInt32(gpsfs_total_tiles) + 1) * 8;
                    int last_size = 0;
                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        if (file_pos > data_size && file_index + 1 < num_files)
                        {
                            file_pos = 0;
                            file_index++;
                        }
                        tileRow["IDXfile"] = file_index;
                        if ((string)tileRow["Location"] == "")
                        {
                            if (last_size == 0)
                            {
                                tileRow["IDXoffset"] = -1;
                            }
                            else
                            {
                                tileRow["IDXoffset"] = -1 * last_size;
                            }
                        }
                        else
                        {
                            tileRow["IDXoffset"] = file_pos;
                        }
                        last_size = (int)tileRow["Size"];
                        file_pos += (int)tileRow["Size"];
                    }

                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        binaryWriter.Write((int)tileRow["IDXfile"]);
                        binaryWriter.Write((int)tileRow["IDXoffset"]);
                    }
                    file_index = 0;
                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        if ((string)tileRow["Location"] != "")
                        {
                            if (file_index != (int)tileRow["IDXfile"])
                            {
                                file_index = (int)tileRow["IDXfile"];
                                binaryWriter.Close();
                                binaryWriter = new BinaryWriter(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.CreateNew));
                            }
                            binaryWriter.Write(File.ReadAllBytes((string)tileRow["Location"]));
                        }
                    }

                    binaryWriter.Write('G');
                    binaryWriter.Write('P');
                    binaryWriter.Write('S');
                    binaryWriter.Write('F');
                    binaryWriter.Write('S');
                    binaryWriter.Write('E');
                    binaryWriter.Write('O');
                    binaryWriter.Write('F');

                    file_index++;
                    while (file_index < num_files)
                    {
                        binaryWriter.Close();
                        binaryWriter = new BinaryWriter(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.CreateNew));
                        file_index++;
                    }
                    binaryWriter.Close();
                }
                catch
                {
                    binaryWriter.Close();
                    new FileInfo(map_dir + "/GPSFS").Delete();
                    for (int k = 1; k < num_files; k++)
                    {
                        new FileInfo(map_dir + "/GPSFS" + k.ToString()).Delete();
                    }
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Builds an older single-file container from the same scale-folder tree as CreateGPSFS.
        /// The header is the same, but each index entry is one Int64 absolute position and all tile
        /// bytes follow the index inside GPSFS.
        /// </summary>
        public bool CreateOldGPSFS(string map_dir)
        {
            bool success = true;
            if (!new DirectoryInfo(map_dir).Exists)
            {
                success = false;
            }
            else if (new FileInfo(map_dir + @"\GPSFS").Exists)
            {
                success = false;
            }
            if (success)
            {
                BinaryWriter binaryWriter = new BinaryWriter(new FileStream(map_dir + @"\GPSFS", FileMode.CreateNew));
                try
                {
                    long start_x = -1L;
                    long start_y = -1L;
                    long min_zoom = 0L;
                    long map_type = -1L;
                    long gpsfs_total_tiles = -1L;
                    DataTable dataTable = new DataTable();
                    if (new FileInfo(map_dir + @"/coords.txt").Exists)
                    {
                        StreamReader streamReader = new StreamReader(map_dir + @"/coords.txt");
                        string coords = streamReader.ReadLine();
                        streamReader.Close();
                        start_x = long.Parse(coords.Substring(0, coords.IndexOf(" ")));
                        start_y = long.Parse(coords.Substring(coords.IndexOf(" ") + 1, coords.IndexOf(" ", coords.IndexOf(" ") + 1) - 1 - coords.IndexOf(" ")));
                        min_zoom = long.Parse(coords.Substring(coords.IndexOf(" ", coords.IndexOf(" ") + 1) + 1, coords.Length - 1 - coords.IndexOf(" ", coords.IndexOf(" ") + 1)));
                    }

                    int largest_scale = 0;
                    foreach (DirectoryInfo directoryInfo in new DirectoryInfo(map_dir).GetDirectories("*x"))
                    {
                        if (int.Parse(directoryInfo.Name.Replace("x", "")) > largest_scale)
                        {
                            largest_scale = int.Parse(directoryInfo.Name.Replace("x", ""));
                        }
                    }
                    string tileType = "png";
                    if (largest_scale > 0)
                    {
                        if (new DirectoryInfo(new DirectoryInfo(map_dir).FullName + "/" + largest_scale.ToString() + "x/000").GetFiles("*.jpg").Length > 0)
                        {
                            tileType = "jpg";
                        }
                    }
                    else
                    {
                        largest_scale = int.Parse("Need an error thrown");
                    }
                    if (tileType == "png")
                    {
                        map_type = 0L;
                    }
                    else
                    {
                        map_type = 1L;
                    }
                    gpsfs_total_tiles = TotalTiles(largest_scale);

                    binaryWriter.Write('G');
                    binaryWriter.Write('P');
                    binaryWriter.Write('S');
                    binaryWriter.Write('F');
                    binaryWriter.Write('S');
                    binaryWriter.Write('V');
                    binaryWriter.Write('0');
                    binaryWriter.Write('1');
                    binaryWriter.Write(start_x);
                    binaryWriter.Write(start_y);
                    binaryWriter.Write(min_zoom);
                    binaryWriter.Write(map_type);
                    binaryWriter.Write(gpsfs_total_tiles);
                    dataTable.Columns.Add("Location", typeof(string));
                    // Size and Position are Int64 here. The index is written while the tiles are
                    // scanned, so no separate planning pass is needed.
                    dataTable.Columns.Add("Size", typeof(long));
                    dataTable.Columns.Add("Position", typeof(long));
                    dataTable.Columns.Add("IDX", typeof(long));
                    // previousRow is a seed that is never added to the table, with zero size and
                    // the data start position. The first tile's Position therefore becomes 48 +
                    // (total + 1) * 8, which is 728 for 84 tiles.
                    DataRow previousRow = dataTable.NewRow();
                    previousRow["Size"] = 0;
                    previousRow["Position"] = 48L + (gpsfs_total_tiles + 1L) * 8L;
                    for (int scale = 1; scale <= largest_scale; scale *= 2)
                    {
                        for (int row = 0; row < largest_scale * 2 / scale; row++)
                        {
                            for (int col = 0; col < largest_scale * 2 / scale; col++)
                            {
                                DataRow dataRow = dataTable.NewRow();
                                FileInfo fileInfo = new FileInfo(map_dir + "/" + scale.ToString() + "x/" + row.ToString("000") + "/" + scale.ToString() + "x" + row.ToString("000") + col.ToString("000") + "." + tileType);
                                // Each Position is the previous row's Position plus its Size, so
                                // it is the absolute byte where this tile lands when the tiles are
                                // written in the same order.
                                dataRow["Position"] = (long)previousRow["Position"] + (long)previousRow["Size"];
                                if (fileInfo.Exists)
                                {
                                    dataRow["Location"] = fileInfo.FullName;
                                    dataRow["Size"] = fileInfo.Length;
                                    dataRow["IDX"] = (long)dataRow["Position"];
                                }
                                else
                                {
                                    dataRow["Location"] = "";
                                    dataRow["Size"] = 0;
                                    // A missing tile stores minus the previous row's size, or -1
                                    // when that size is 0. Positions are at least 56, so present
                                    // entries are positive and readers tell the two cases apart by
                                    // sign.
                                    dataRow["IDX"] = (long)previousRow["Size"] * -1L;
                                    if ((long)dataRow["IDX"] == 0L)
                                    {
                                        dataRow["IDX"] = -1;
                                    }
                                }
                                // Entries go out one Int64 each in scan order, right after the
                                // header, filling the bytes the seed position set aside.
                                binaryWriter.Write((long)dataRow["IDX"]);
                                previousRow = dataRow;
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                    }
                    DataRow endRow = dataTable.NewRow();
                    endRow["Location"] = "";
                    endRow["Size"] = 8;
                    // Unlike the current layout, the end entry here is a positive position: the
                    // byte where the end marker starts. The last present tile's size is therefore
                    // the difference between that position and its own.
                    endRow["Position"] = (long)previousRow["Position"] + (long)previousRow["Size"];
                    endRow["IDX"] = (long)endRow["Position"];
                    binaryWriter.Write((long)endRow["IDX"]);
                    // Tile bytes go out in the same order their positions were summed, so each one
                    // starts at its recorded IDX.
                    foreach (DataRow tileRow in dataTable.Rows)
                    {
                        if ((string)tileRow["Location"] != "")
                        {
                            binaryWriter.Write(File.ReadAllBytes((string)tileRow["Location"]));
                        }
                    }
                    binaryWriter.Write('G');
                    binaryWriter.Write('P');
                    binaryWriter.Write('S');
                    binaryWriter.Write('F');
                    binaryWriter.Write('S');
                    binaryWriter.Write('E');
                    binaryWriter.Write('O');
                    binaryWriter.Write('F');
                    binaryWriter.Close();
                }
                catch
                {
                    // Only GPSFS exists in this layout, so it is the only file removed.
                    binaryWriter.Close();
                    new FileInfo(map_dir + "/GPSFS").Delete();
                    success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Adds side * side for each scale 1, 2, 4 and so on up to top_dir, with side starting at 2
        /// and doubling. top_dir 4 gives 4 + 16 + 64 = 84, top_dir 3 gives 4 + 16 = 20, and top_dir
        /// 0 or less gives 0. The extractors invert it by raising the argument until the result
        /// reaches the stored count.
        /// </summary>
        public long TotalTiles(int top_dir)
        {
            long total = 0L;
            int i = 1;
            int side = 2;
            while (i <= top_dir)
            {
                total += side * side;
                i *= 2;
                side *= 2;
            }
            return total;
        }

        /// <summary>
        /// Returns one tile from a current-layout container, counting tile_num back from the last
        /// index entry: 1 is the last cell of the coarsest grid and total_tiles is the first cell
        /// of the finest. Any failure gives a 1x1 bitmap. That includes a missing tile, because its
        /// negative offset makes the seek throw.
        /// </summary>
        public Bitmap GetGPSFStileReverse(string map_dir, int tile_num)
        {
            int file_index, offset, size;
            Bitmap result = new Bitmap(1, 1);
            BinaryReader binaryReader = null;
            try
            {
                binaryReader = new BinaryReader(new FileStream(map_dir + @"/GPSFS", FileMode.Open));
                // Byte 40 holds the fifth header field, the tile count.
                binaryReader.BaseStream.Position = 40L;
                int total_tiles = Convert.ToInt32(binaryReader.ReadInt64());
                // Example: with 84 tiles, tile_num 1 reads at 48 + 83 * 8 = 712, the last tile's
                // entry, whose following entry is the end row.
                int position = 48 + (total_tiles - tile_num) * 8;
                binaryReader.BaseStream.Position = position;
                // The method reads this tile's file number and offset, then skips the next entry's
                // file number and keeps only that entry's offset.
                file_index = binaryReader.ReadInt32();
                offset = binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                size = binaryReader.ReadInt32();
                // The data file is opened before the size rules run, because the zero case
                // measures the length of the file the tile lives in.
                if (file_index != 0)
                {
                    binaryReader.Close();
                    binaryReader = new BinaryReader(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.Open));
                }
                // The next entry decides the size. A negative value is minus this tile's size. A
                // positive value is where the next tile starts in the same file, so the offset is
                // subtracted. Zero means the next tile opens a new file, so this tile runs to the
                // end of its own file.
                if (size < 0)
                {
                    size = size * -1;
                }
                else if (size > 0)
                {
                    size -= offset;
                }
                else
                {
                    size = Convert.ToInt32(binaryReader.BaseStream.Length) - offset;
                }
                binaryReader.BaseStream.Position = offset;
                // The tile bytes are copied into a MemoryStream and decoded by Bitmap, so the
                // stored data must be an image format that Bitmap reads.
                result = new Bitmap(new MemoryStream(binaryReader.ReadBytes(size)));
                binaryReader.Close();
            }
            catch
            {
                // Closing sits in its own try because the reader is still null if the first open
                // failed.
                try
                {
                    binaryReader.Close();
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Performs the same lookup and size rules as GetGPSFStileReverse, but tile_num counts
        /// forward from 1 in writing order, so 1 is the first cell of the finest grid.
        /// </summary>
        public Bitmap GetGPSFStile(string map_dir, int tile_num)
        {
            // Example: tile_num 1 reads the entry at byte 48, and tile_num 84 reads the one at 48
            // + 83 * 8 = 712.
            int position = 48 + (tile_num - 1) * 8;
            int file_index, offset, size;
            Bitmap result = new Bitmap(1, 1);
            BinaryReader binaryReader = null;
            try
            {
                binaryReader = new BinaryReader(new FileStream(map_dir + @"/GPSFS", FileMode.Open));
                binaryReader.BaseStream.Position = position;
                file_index = binaryReader.ReadInt32();
                offset = binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                size = binaryReader.ReadInt32();
                if (file_index != 0)
                {
                    binaryReader.Close();
                    binaryReader = new BinaryReader(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.Open));
                }
                if (size < 0)
                {
                    size = size * -1;
                }
                else if (size > 0)
                {
                    size -= offset;
                }
                else
                {
                    size = Convert.ToInt32(binaryReader.BaseStream.Length) - offset;
                }
                binaryReader.BaseStream.Position = offset;
                result = new Bitmap(new MemoryStream(binaryReader.ReadBytes(size)));
                binaryReader.Close();
            }
            catch
            {
                try
                {
                    binaryReader.Close();
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Unpacks a current-layout container back into the scale-folder tree under
        /// GPSFS_Extracted. It returns false without reading when map_dir or GPSFS is missing or
        /// GPSFS_Extracted already exists. A failure during unpacking deletes the partly written
        /// folder and returns false.
        /// </summary>
        public bool ExtractGPSFS(string map_dir)
        {
            bool success = true;
            if (!new DirectoryInfo(map_dir).Exists)
            {
                success = false;
            }
            else if (!new FileInfo(map_dir + @"\GPSFS").Exists)
            {
                success = false;
            }
            DirectoryInfo extractDir = new DirectoryInfo(map_dir + @"\GPSFS_Extracted");
            if (extractDir.Exists)
            {
                success = false;
            }
            if (success)
            {
                // Opened before the try. This one reader serves the header, the index and file 0's
                // tile data in a single forward pass.
                BinaryReader binaryReader = new BinaryReader(new FileStream(map_dir + @"/GPSFS", FileMode.Open));
                try
                {
                    extractDir.Create();
                    string header = "";
                    long start_x = -1L;
                    long start_y = -1L;
                    long min_zoom = 0L;
                    long map_type = -1L;
                    long total_tiles = -1L;
                    // Reading the eight magic characters moves the stream on to the five Int64
                    // fields at byte 8.
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    start_x = binaryReader.ReadInt64();
                    start_y = binaryReader.ReadInt64();
                    min_zoom = binaryReader.ReadInt64();
                    map_type = binaryReader.ReadInt64();
                    total_tiles = binaryReader.ReadInt64();
                    // Non-negative start coordinates mean the source had coords.txt or was built
                    // by CreateGPSFSfromSite, so the same "x y zoom" line is written back.
                    if (start_x >= 0L && start_y >= 0L)
                    {
                        StreamWriter streamWriter = new StreamWriter(map_dir + @"/GPSFS_Extracted/coords.txt");
                        streamWriter.WriteLine(start_x.ToString() + " " + start_y.ToString() + " " + min_zoom.ToString());
                        streamWriter.Close();
                    }
                    string tileType;
                    // Type 0 is PNG, and every other value is treated as JPEG.
                    if (map_type == 0L)
                    {
                        tileType = "png";
                    }
                    else
                    {
                        tileType = "jpg";
                    }
                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("Location", typeof(string));
                    dataTable.Columns.Add("IDXfile", typeof(int));
                    dataTable.Columns.Add("IDXoffset", typeof(int));
                    int largest_scale = 0;
                    int tile_count = 0;
                    // Recovers largest_scale by raising it until TotalTiles reaches the stored
                    // count: for 84 the values are 4, 20, 20 and 84, stopping at 4. TotalTiles
                    // only grows at powers of two, so the result is one.
                    while (tile_count < total_tiles)
                    {
                        largest_scale++;
                        tile_count = Convert.ToInt32(this.TotalTiles(largest_scale));
                    }
                    for (int scale = 1; scale <= largest_scale; scale *= 2)
                    {
                        // Folders and paths are rebuilt in the writers' order, so each entry read
                        // here pairs with the right grid cell. Every row folder is made in
                        // advance, and the empty ones are removed at the end.
                        new DirectoryInfo(map_dir + @"/GPSFS_Extracted/" + scale.ToString() + "x").Create();
                        for (int row = 0; row < largest_scale * 2 / scale; row++)
                        {
                            new DirectoryInfo(map_dir + @"/GPSFS_Extracted/" + scale.ToString() + "x/" + row.ToString("000")).Create();
                            for (int col = 0; col < largest_scale * 2 / scale; col++)
                            {
                                DataRow dataRow = dataTable.NewRow();
                                dataRow["Location"] = map_dir + @"/GPSFS_Extracted/" + scale.ToString() + "x/" + row.ToString("000") + "/" + scale.ToString() + "x" + row.ToString("000") + col.ToString("000") + "." + tileType;
                                // Entries are read in sequence. After this loop and the end entry,
                                // the stream sits at byte 48 + (total + 1) * 8, where file 0's
                                // tile data begins.
                                dataRow["IDXfile"] = binaryReader.ReadInt32();
                                dataRow["IDXoffset"] = binaryReader.ReadInt32();
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                    }
                    DataRow endRow = dataTable.NewRow();
                    endRow["Location"] = "";
                    endRow["IDXfile"] = binaryReader.ReadInt32();
                    endRow["IDXoffset"] = binaryReader.ReadInt32();
                    dataTable.Rows.Add(endRow);
                    int file_index = 0;
                    // Tiles are read without seeking: each present tile follows the previous one,
                    // so reading exactly its size leaves the stream at the next tile. Because the
                    // end row sits at index total_tiles, j + 1 is always in range.
                    for (int j = 0; j < total_tiles; j++)
                    {
                        // Missing tiles have negative offsets and are skipped, so they produce no
                        // file.
                        if ((int)dataTable.Rows[j]["IDXoffset"] >= 0)
                        {
                            // Moving to the next data file starts reading at its byte 0, which
                            // matches offset 0 for the first tile there. It comes first, so a
                            // tile that runs to the end of its file is measured in that file.
                            if (file_index != (int)dataTable.Rows[j]["IDXfile"])
                            {
                                file_index = (int)dataTable.Rows[j]["IDXfile"];
                                binaryReader.Close();
                                binaryReader = new BinaryReader(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.Open));
                            }
                            int size;
                            // Example: an offset of 728 followed by an entry of 4,728 gives 4,000
                            // bytes, and followed by -4000 gives the same. A following 0 means
                            // this tile runs to the end of its data file.
                            if ((int)dataTable.Rows[j + 1]["IDXoffset"] > 0)
                            {
                                size = (int)dataTable.Rows[j + 1]["IDXoffset"] - (int)dataTable.Rows[j]["IDXoffset"];
                            }
                            else if ((int)dataTable.Rows[j + 1]["IDXoffset"] < 0)
                            {
                                size = (int)dataTable.Rows[j + 1]["IDXoffset"] * -1;
                            }
                            else
                            {
                                size = Convert.ToInt32(binaryReader.BaseStream.Length) - (int)dataTable.Rows[j]["IDXoffset"];
                            }
                            File.WriteAllBytes((string)dataTable.Rows[j]["Location"], binaryReader.ReadBytes(size));
                        }
                    }
                    // Only row folders are pruned, so a scale folder stays even when all its rows
                    // were removed.
                    foreach (DirectoryInfo scaleDir in new DirectoryInfo(map_dir + @"/GPSFS_Extracted").GetDirectories())
                    {
                        foreach (DirectoryInfo rowDir in scaleDir.GetDirectories())
                        {
                            if (rowDir.GetFiles().Length == 0)
                            {
                                rowDir.Delete();
                            }
                        }
                    }
                }
                catch
                {
                    // Removes everything written so far, coords.txt included, so a rerun passes
                    // the GPSFS_Extracted check.
                    extractDir.Delete(true);
                    success = false;
                }
                // Closes whichever data file the reader ended on, after either success or failure.
                binaryReader.Close();
            }
            return success;
        }

        /// <summary>
        /// Unpacks an older single-file container into the same folder tree as ExtractGPSFS. Only
        /// the index format and the size rules differ, and the same checks and cleanup give the
        /// false results.
        /// </summary>
        public bool ExtractOldGPSFS(string map_dir)
        {
            bool success = true;
            if (!new DirectoryInfo(map_dir).Exists)
            {
                success = false;
            }
            else if (!new FileInfo(map_dir + @"\GPSFS").Exists)
            {
                success = false;
            }
            DirectoryInfo extractDir = new DirectoryInfo(map_dir + @"\GPSFS_Extracted");
            if (extractDir.Exists)
            {
                success = false;
            }
            if (success)
            {
                BinaryReader binaryReader = new BinaryReader(new FileStream(map_dir + @"/GPSFS", FileMode.Open));
                try
                {
                    extractDir.Create();
                    string header = "";
                    long start_x = -1L;
                    long start_y = -1L;
                    long min_zoom = 0L;
                    long map_type = -1L;
                    long total_tiles = -1L;
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    start_x = binaryReader.ReadInt64();
                    start_y = binaryReader.ReadInt64();
                    min_zoom = binaryReader.ReadInt64();
                    map_type = binaryReader.ReadInt64();
                    total_tiles = binaryReader.ReadInt64();
                    if (start_x >= 0L && start_y >= 0L)
                    {
                        StreamWriter streamWriter = new StreamWriter(map_dir + @"/GPSFS_Extracted/coords.txt");
                        streamWriter.WriteLine(start_x.ToString() + " " + start_y.ToString() + " " + min_zoom.ToString());
                        streamWriter.Close();
                    }
                    string tileType;
                    if (map_type == 0L)
                    {
                        tileType = "png";
                    }
                    else
                    {
                        tileType = "jpg";
                    }
                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("Location", typeof(string));
                    dataTable.Columns.Add("Size", typeof(long));
                    dataTable.Columns.Add("Position", typeof(long));
                    dataTable.Columns.Add("IDX", typeof(long));
                    int largest_scale = 0;
                    int tile_count = 0;
                    while (tile_count < total_tiles)
                    {
                        largest_scale++;
                        tile_count = Convert.ToInt32(this.TotalTiles(largest_scale));
                    }
                    for (int scale = 1; scale <= largest_scale; scale *= 2)
                    {
                        new DirectoryInfo(map_dir + @"/GPSFS_Extracted/" + scale.ToString() + "x").Create();
                        for (int row = 0; row < largest_scale * 2 / scale; row++)
                        {
                            new DirectoryInfo(map_dir + @"/GPSFS_Extracted/" + scale.ToString() + "x/" + row.ToString("000")).Create();
                            for (int col = 0; col < largest_scale * 2 / scale; col++)
                            {
                                DataRow dataRow = dataTable.NewRow();
                                dataRow["Location"] = map_dir + @"/GPSFS_Extracted/" + scale.ToString() + "x/" + row.ToString("000") + "/" + scale.ToString() + "x" + row.ToString("000") + col.ToString("000") + "." + tileType;
                                // Each entry is one Int64: a positive absolute position for a
                                // present tile, and a negative value for a missing one.
                                dataRow["IDX"] = binaryReader.ReadInt64();
                                dataTable.Rows.Add(dataRow);
                            }
                        }
                    }
                    DataRow endRow = dataTable.NewRow();
                    endRow["IDX"] = binaryReader.ReadInt64();
                    dataTable.Rows.Add(endRow);
                    for (int j = 0; j < total_tiles; j++)
                    {
                        // Positions are always positive, so a value above 0 marks a present tile.
                        // Reading starts right after the index, which is exactly where the first
                        // tile's position points.
                        if ((long)dataTable.Rows[j]["IDX"] > 0L)
                        {
                            long size;
                            // A positive next entry is the next tile's position, or the end
                            // marker's for the last tile, so the difference is this tile's size. A
                            // negative one is minus this tile's size, left there by a missing
                            // tile.
                            if ((long)dataTable.Rows[j + 1]["IDX"] > 0L)
                            {
                                size = (long)dataTable.Rows[j + 1]["IDX"] - (long)dataTable.Rows[j]["IDX"];
                            }
                            else
                            {
                                size = (long)dataTable.Rows[j + 1]["IDX"] * -1L;
                            }
                            // Sizes are Int64 in this layout and are narrowed for ReadBytes. A
                            // value above Int32.MaxValue makes Convert.ToInt32 throw, which fails
                            // the whole extraction through the catch.
                            File.WriteAllBytes((string)dataTable.Rows[j]["Location"], binaryReader.ReadBytes(Convert.ToInt32(size)));
                        }
                    }
                    foreach (DirectoryInfo scaleDir in new DirectoryInfo(map_dir + @"/GPSFS_Extracted").GetDirectories())
                    {
                        foreach (DirectoryInfo rowDir in scaleDir.GetDirectories())
                        {
                            if (rowDir.GetFiles().Length == 0)
                            {
                                rowDir.Delete();
                            }
                        }
                    }
                }
                catch
                {
                    extractDir.Delete(true);
                    success = false;
                }
                binaryReader.Close();
            }
            return success;
        }

        /// <summary>
        /// Reads a current-layout container and, depending on the flags, writes tiles as
        /// {map_dir}/tiles/{folder}/{x}/{y}.{ext}, writes a KML file of ground overlays, and hands
        /// each tile to GEsuperOverlay. create_files writes every level, only_specified writes just
        /// the level whose z equals one_zoom, and create_overlay_only_bottom limits the KML to that
        /// level. It returns false without work when map_dir or GPSFS is missing, or when
        /// create_files is set and the tiles folder already exists.
        /// </summary>
        public bool ExtractGPSFStoSiteDir(string map_dir, bool create_files, bool only_specified, bool create_overlay, bool create_overlay_only_bottom, string pre_path, int one_zoom, bool super_overlay)
        {
            GEsuperOverlay gesuperOverlay = new GEsuperOverlay();
            // Names the KML "overlay all.kml" when every level goes in, or for example "overlay
            // 3.kml" when only level one_zoom does.
            string combinedZoomString = " " + one_zoom.ToString();
            if (!create_overlay_only_bottom)
            {
                combinedZoomString = " all";
            }
            bool success = true;
            if (!new DirectoryInfo(map_dir).Exists)
            {
                success = false;
            }
            else if (!new FileInfo(map_dir + @"/GPSFS").Exists)
            {
                success = false;
            }
            DirectoryInfo tilesDir = new DirectoryInfo(map_dir + @"/tiles");
            // Only a full write demands a fresh tiles folder. A single-level run may add to an
            // existing one, since Create on an existing folder does nothing.
            if (create_files)
            {
                if (tilesDir.Exists)
                {
                    success = false;
                }
            }
            if (success)
            {
                // The writer is opened only when an overlay is wanted, so an earlier run's overlay
                // file stays otherwise.
                StreamWriter streamWriter = null;
                // Opened outside the try, so a failure to open GPSFS propagates to the caller
                // instead of returning false.
                BinaryReader binaryReader = new BinaryReader(new FileStream(map_dir + @"/GPSFS", FileMode.Open));
                LatLonXYcalcs latLonXYcalcs = new LatLonXYcalcs();
                try
                {
                    if (create_files || only_specified)
                    {
                        tilesDir.Create();
                    }
                    if (create_overlay)
                    {
                        streamWriter = new StreamWriter(map_dir + @"/overlay" + combinedZoomString + ".kml");
                        // The folder name becomes the KML name: a trailing backslash is removed,
                        // the text after the last backslash is kept and one leading underscore is
                        // dropped. Example: a\b\_Town\ gives Town.
                        string overlay_name = map_dir;
                        if (overlay_name.EndsWith(@"\"))
                        {
                            overlay_name = overlay_name.Substring(0, overlay_name.Length - 1);
                        }
                        if (overlay_name.IndexOf(@"\") != -1)
                        {
                            overlay_name = overlay_name.Substring(overlay_name.LastIndexOf(@"\") + 1, overlay_name.Length - 1 - overlay_name.LastIndexOf(@"\"));
                        }
                        if (overlay_name.StartsWith("_"))
                        {
                            overlay_name = overlay_name.Substring(1, overlay_name.Length - 1);
                        }
                        streamWriter.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                        streamWriter.WriteLine("<kml xmlns=\"http://earth.google.com/kml/2.1\">");
                        streamWriter.WriteLine("<Folder>");
                        streamWriter.WriteLine("<name>" + overlay_name + "</name>");
                        streamWriter.WriteLine("<description>" + (pre_path + " tile overlay").Trim() + "</description>");
                    }
                    string header = "";
                    long start_x = -1L;
                    long start_y = -1L;
                    long min_zoom = 0L;
                    long map_type = -1L;
                    long total_tiles = -1L;
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    header += binaryReader.ReadChar();
                    start_x = binaryReader.ReadInt64();
                    start_y = binaryReader.ReadInt64();
                    min_zoom = binaryReader.ReadInt64();
                    map_type = binaryReader.ReadInt64();
                    total_tiles = binaryReader.ReadInt64();
                    int tile_x = 0;
                    int tile_y = 0;
                    if (start_x >= 0L && start_y >= 0L)
                    {
                        // Without stored coordinates, tile numbers start at 0,0 on every grid.
                        tile_x = Convert.ToInt32(start_x);
                        tile_y = Convert.ToInt32(start_y);
                    }

                    string tileType = "jpg";
                    if (map_type == 0L)
                    {
                        tileType = "png";
                    }

                    // Built from the image type and map_dir and passed unchanged to GEsuperOverlay
                    // with every tile.
                    string imageType = "iGESO" + tileType + map_dir;

                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("Location", typeof(string));
                    dataTable.Columns.Add("IDXfile", typeof(int));
                    dataTable.Columns.Add("IDXoffset", typeof(int));
                    dataTable.Columns.Add("x", typeof(int));
                    dataTable.Columns.Add("y", typeof(int));
                    dataTable.Columns.Add("z", typeof(int));
                    dataTable.Columns.Add("path", typeof(string));
                    int largest_scale = 0;
                    int tile_count = 0;
                    while (tile_count < total_tiles)
                    {
                        largest_scale++;
                        tile_count = Convert.ToInt32(this.TotalTiles(largest_scale));
                    }
                    int zoom_dir = 0;
                    // Without coordinates, the finest grid's folder number is log2(largest_scale)
                    // + 1, so largest_scale 4 gives folders 3, 2 and 1 from finest to coarsest.
                    // With coordinates it is 17 - min_zoom, as in CreateGPSFSfromSite. The search
                    // ends for any positive tile count because largest_scale is then a power of
                    // two.
                    while ((int)Math.Pow(2.0, zoom_dir) != largest_scale)
                    {
                        zoom_dir++;
                    }
                    zoom_dir++;
                    if (start_x >= 0L && start_y >= 0L)
                    {
                        zoom_dir = 17 - Convert.ToInt32(min_zoom);
                    }
                    for (int scale = 1; scale <= largest_scale; scale *= 2)
                    {
                        // A level's folder is made only when tiles of that level will be written;
                        // the level's z is 17 - zoom_dir.
                        if (create_files || (only_specified && 17 - zoom_dir == one_zoom))
                        {
                            new DirectoryInfo(map_dir + @"/tiles/" + zoom_dir.ToString()).Create();
                        }
                        bool first_row = true;
                        for (int row = 0; row < largest_scale * 2 / scale; row++)
                        {
                            for (int col = 0; col < largest_scale * 2 / scale; col++)
                            {
                                // An x folder is shared by every row of its column, so each one is
                                // created during the first row only.
                                if ((create_files || (only_specified && 17 - zoom_dir == one_zoom)) && first_row)
                                {
                                    new DirectoryInfo(map_dir + @"/tiles/" + zoom_dir.ToString() + "/" + (tile_x + col).ToString()).Create();
                                }
                                DataRow dataRow = dataTable.NewRow();
                                dataRow["Location"] = map_dir + @"/tiles/" + zoom_dir.ToString() + "/" + (tile_x + col).ToString() + "/" + (tile_y + row).ToString() + "." + tileType;

                                dataRow["IDXfile"] = binaryReader.ReadInt32();
                                dataRow["IDXoffset"] = binaryReader.ReadInt32();
                                dataRow["x"] = tile_x + col;
                                dataRow["y"] = tile_y + row;
                                // With min_zoom 3 the finest grid, in folder 14, gets z 3, and
                                // each coarser grid gets one more.
                                dataRow["z"] = 17 - zoom_dir;

                                // The same location relative to map_dir. The KML uses it prefixed
                                // with pre_path, both as the description and as the image href.
                                dataRow["path"] = "tiles/" + zoom_dir.ToString() + "/" + (tile_x + col).ToString() + "/" + (tile_y + row).ToString() + "." + tileType;

                                dataTable.Rows.Add(dataRow);
                            }
                            first_row = false;
                        }
                        zoom_dir--;
                        tile_x /= 2;
                        tile_y /= 2;
                    }

                    DataRow endRow = dataTable.NewRow();
                    endRow["Location"] = "";
                    endRow["IDXfile"] = binaryReader.ReadInt32();
                    endRow["IDXoffset"] = binaryReader.ReadInt32();
                    dataTable.Rows.Add(endRow);
                    int file_index = 0;
                    int folder_zoom = -99;

                    // Reading is sequential, as in ExtractGPSFS. Tiles of other levels are passed
                    // over by moving Position forward by their size, so the stream stays lined up
                    // with the next tile.
                    for (int j = 0; j < total_tiles; j++)
                    {
                        if ((int)dataTable.Rows[j]["IDXoffset"] >= 0)
                        {
                            // Without either file flag no tile bytes are read; the loop then
                            // visits entries only for the overlays, which need coordinates alone.
                            if (create_files || only_specified)
                            {
                                if (file_index != (int)dataTable.Rows[j]["IDXfile"])
                                {
                                    file_index = (int)dataTable.Rows[j]["IDXfile"];
                                    binaryReader.Close();
                                    binaryReader = new BinaryReader(new FileStream(map_dir + "/GPSFS" + file_index.ToString(), FileMode.Open));
                                }
                                int size;
                                if ((int)dataTable.Rows[j + 1]["IDXoffset"] > 0)
                                {
                                    size = (int)dataTable.Rows[j + 1]["IDXoffset"] - (int)dataTable.Rows[j]["IDXoffset"];
                                }
                                else if ((int)dataTable.Rows[j + 1]["IDXoffset"] < 0)
                                {
                                    size = (int)dataTable.Rows[j + 1]["IDXoffset"] * -1;
                                }
                                else
                                {
                                    size = Convert.ToInt32(binaryReader.BaseStream.Length) - (int)dataTable.Rows[j]["IDXoffset"];
                                }
                                if (create_files || (only_specified && (int)dataTable.Rows[j]["z"] == one_zoom))
                                {
                                    File.WriteAllBytes((string)dataTable.Rows[j]["Location"], binaryReader.ReadBytes(size));
                                }
                                else
                                {
                                    binaryReader.BaseStream.Position += size;
                                }
                            }
                            if (create_overlay)
                            {
                                if (!create_overlay_only_bottom || one_zoom == (int)dataTable.Rows[j]["z"])
                                {
                                    // Corner x,y gives the north-west edge and corner x + 1, y + 1
                                    // the south-east edge. Element 1 of each result is used for
                                    // north and south, and element 0 for west and east.
                                    decimal[] nw = latLonXYcalcs.getLatLong((int)dataTable.Rows[j]["x"], (int)dataTable.Rows[j]["y"], (int)dataTable.Rows[j]["z"]);
                                    decimal north = nw[1];
                                    decimal west = nw[0];
                                    decimal[] se = latLonXYcalcs.getLatLong((int)dataTable.Rows[j]["x"] + 1, (int)dataTable.Rows[j]["y"] + 1, (int)dataTable.Rows[j]["z"]);
                                    decimal south = se[1];
                                    decimal east = se[0];
                                    // Tiles arrive grouped by level, so a new KML Folder starts
                                    // whenever z changes; -99 marks that no level folder is open
                                    // yet.
                                    if (folder_zoom != (int)dataTable.Rows[j]["z"])
                                    {
                                        if (folder_zoom != -99)
                                        {
                                            streamWriter.WriteLine("</Folder>");
                                        }
                                        folder_zoom = (int)dataTable.Rows[j]["z"];
                                        streamWriter.WriteLine("<Folder>");
                                        streamWriter.WriteLine("<name>zoom = " + dataTable.Rows[j]["z"].ToString() + "</name>");
                                    }
                                    streamWriter.WriteLine("<GroundOverlay>");
                                    streamWriter.WriteLine("<name>x = " + dataTable.Rows[j]["x"].ToString() + ", y = " + dataTable.Rows[j]["y"].ToString() + "</name>");
                                    streamWriter.WriteLine("<description>" + pre_path + (string)dataTable.Rows[j]["path"] + "</description>");
                                    streamWriter.WriteLine("<Icon>");
                                    streamWriter.WriteLine("<href>" + pre_path + (string)dataTable.Rows[j]["path"] + "</href>");
                                    streamWriter.WriteLine("</Icon>");
                                    streamWriter.WriteLine("<LatLonBox>");
                                    streamWriter.WriteLine("<north>" + north.ToString() + "</north>");
                                    streamWriter.WriteLine("<south>" + south.ToString() + "</south>");
                                    streamWriter.WriteLine("<east>" + east.ToString() + "</east>");
                                    streamWriter.WriteLine("<west>" + west.ToString() + "</west>");
                                    streamWriter.WriteLine("<rotation>0</rotation>");
                                    streamWriter.WriteLine("</LatLonBox>");
                                    streamWriter.WriteLine("</GroundOverlay>");
                                }
                            }
                            if (super_overlay)
                            {
                                bool bottom_up_only = false;
                                // Row Count - 2 is the last tile before the end row and lies on
                                // the coarsest grid, so bottom_up_only is set for every tile of
                                // that level. Row 0's z, the finest level, is passed along with
                                // each tile.
                                if ((int)dataTable.Rows[j]["z"] == (int)dataTable.Rows[dataTable.Rows.Count - 2]["z"])
                                {
                                    bottom_up_only = true;
                                }
                                gesuperOverlay.create_tile(map_dir, (int)dataTable.Rows[j]["x"], (int)dataTable.Rows[j]["y"], (int)dataTable.Rows[j]["z"], (int)dataTable.Rows[0]["z"], imageType, false, bottom_up_only, true, pre_path);
                            }
                        }
                    }
                    // Prunes x folders that ended up empty, such as those for levels that were not
                    // selected or columns whose tiles were all missing.
                    if (create_files || only_specified)
                    {
                        foreach (DirectoryInfo zoomDir in new DirectoryInfo(map_dir + @"/tiles").GetDirectories())
                        {
                            foreach (DirectoryInfo xDir in zoomDir.GetDirectories())
                            {
                                if (xDir.GetFiles().Length == 0)
                                {
                                    xDir.Delete();
                                }
                            }
                        }
                    }
                    if (create_overlay)
                    {
                        // The first tag closes the last level's Folder, and the second closes the
                        // outer Folder opened with the header.
                        streamWriter.WriteLine("</Folder>");
                        streamWriter.WriteLine("</Folder>");
                        streamWriter.WriteLine("</kml>");
                        streamWriter.Close();
                    }
                    if (super_overlay)
                    {
                        // The coarsest grid is the last four rows before the end row, so row Count
                        // - 5 is its first cell, at row 0 and col 0. Its x, y and z go to
                        // CreateOverlayXMLforSO together with imageType and pre_path.
                        gesuperOverlay.CreateOverlayXMLforSO(map_dir, (int)dataTable.Rows[dataTable.Rows.Count - 5]["x"], (int)dataTable.Rows[dataTable.Rows.Count - 5]["y"], (int)dataTable.Rows[dataTable.Rows.Count - 5]["z"], imageType, true, pre_path);
                    }
                }
                catch
                {
                    // On failure, the overlay file this run opened and the tiles folder a run that
                    // writes every tile made are removed so a rerun passes the existence check.
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                        new FileInfo(map_dir + @"/overlay" + combinedZoomString + ".kml").Delete();
                    }
                    if (create_files && Directory.Exists(tilesDir.FullName))
                    {
                        tilesDir.Delete(true);
                    }
                    success = false;
                }
                // Closes whichever data file the reader ended on, after either success or failure.
                binaryReader.Close();
            }
            return success;
        }
    }
}
