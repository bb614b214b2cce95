/*
 * Builds the address of one map tile from a layer code string and a tile position (zoom, x, y),
 * and gives the file extension used to store that tile. MapByType and ExtByType are the two entry
 * points, and both dispatch on the same code strings, some matched exactly and some by prefix,
 * with parameters such as a folder, a city or a WMS setting string cut from the rest of the code.
 * Zoom counts downward here, so several builders write 17 - zoom as the level, and CoordsToKeyhole
 * and CoordsToMSN turn x and y into one quadrant character per level. Some builders need state set
 * beforehand: the version strings, the latC/lonC reference point, and the shared WebClient, which
 * CheckGoogleSatOK and Toporama use to download during the call. Results are web addresses for
 * some layers and local file paths for others.
 */
using System;
using System.Net;

namespace GMDL
{
    /// <summary>
    /// Собственно, ссылки закачки и тайлы
    /// </summary>
    public class mapURL
    {
        /// <summary>
        /// Download client supplied by the caller. CheckGoogleSatOK and Toporama fetch data through
        /// it while they run, so building a URL for those layers makes a network request.
        /// </summary>
        WebClient wc;
        /// <summary>
        /// Параметры слоев
        ///Версии можно проверить на странице http://www.google.com/support/bin/answer.py?hl=ru&answer=7101
        /// </summary>
        public string iMversion;
        /// <summary>
        /// The version strings are spliced directly into query strings: iMversion by GoogleMap,
        /// iTversion by GoogleTransparent, iSversion by GoogleSatellite, iMabcversion by MapABC and
        /// iYsatV by YahooSatellite. They must be set before those builders are called, because a
        /// null field concatenates as an empty string and leaves "v=" with no value.
        /// </summary>
        public string iTversion;
        public string iSversion;
        public string iMabcversion;
        public string iYsatV;
        /// <summary>
        /// Широта и долгота центра карты, определяем на время работы
        /// </summary>
        public double latC;
        /// <summary>
        /// With latC, this is the reference point that FreemapNPE passes to LLtoNEjs, so it must be
        /// set before FreemapNPE is used. FreemapNPEgps does not read either field.
        /// </summary>
        public double lonC;
        /// <summary>
        /// Базовый масштаб для Toporama
        /// </summary>
        public int ToporamaBase = 17000;
        /// <summary>
        /// Коструктор
        /// </summary>
        /// <param name="WC">Объект страницы</param>
        public mapURL(WebClient WC)
        {
            // The client is kept, not copied, so every download made by this class goes through
            // the caller's WebClient instance.
            wc = WC;
        }
        /// <summary>
        /// One generator is shared by RandomGoogle, RandomMSN, RandomAsk, RandomGypsy and
        /// CheckGoogleSatOK. System.Random is not safe for concurrent use, so one mapURL should not
        /// be driven from several threads at once.
        /// </summary>
        System.Random random = new System.Random();
        /// <summary>
        /// Converts tile corners to longitude/latitude with getLatLong (index 0 is longitude, index
        /// 1 is latitude, as used below) and projects points with LLtoNEjs. The USGS, NASA, WMS,
        /// Freemap and Toporama builders depend on it.
        /// </summary>
        LatLonXYcalcs LLXY = new LatLonXYcalcs();
        /// <summary>
        /// Projection helper created with the code "EPSG:42304". Only Toporama uses it, through
        /// ll2lcc, to turn a tile centre into the map coordinates the remote page expects.
        /// </summary>
        ToporamaProjJS ProjJS = new ToporamaProjJS("EPSG:42304");

        /// <summary>
        /// Определение версии
        /// </summary>
        /// <returns></returns>
        public bool CheckGoogleSatOK()
        {
            // Checks that the current iSversion still yields a real satellite image, using up to
            // three attempts on random tiles. Zoom is drawn from 12 to 16 because the upper bound
            // of Next is exclusive. Each x and y comes from Next(0, 2^(17-zoom) - 1), so it lies
            // in 0 to 2^(17-zoom) - 2; at zoom 16 that is Next(0, 1), which is always 0.
            int zoom = random.Next(12, 17);
            System.Drawing.Bitmap dummy;
            try
            {
                // Decoding the bytes into a Bitmap is the real test: a response that downloads but
                // is not a valid image throws here, just like a network error, and moves on to the
                // next attempt.
                dummy = new System.Drawing.Bitmap(new System.IO.MemoryStream(wc.DownloadData(GoogleSatellite(zoom, random.Next(0, Convert.ToInt32(Math.Pow(2, 17 - zoom)) - 1), random.Next(0, Convert.ToInt32(Math.Pow(2, 17 - zoom)) - 1)))));
                dummy.Dispose();
            }
            catch
            {
                // The second attempt draws a fresh random tile with the same zoom, so a single
                // missing tile does not make the check fail.
                try
                {
                    dummy = new System.Drawing.Bitmap(new System.IO.MemoryStream(wc.DownloadData(GoogleSatellite(zoom, random.Next(0, Convert.ToInt32(Math.Pow(2, 17 - zoom)) - 1), random.Next(0, Convert.ToInt32(Math.Pow(2, 17 - zoom)) - 1)))));
                    dummy.Dispose();
                }
                catch
                {
                    try
                    {
                        dummy = new System.Drawing.Bitmap(new System.IO.MemoryStream(wc.DownloadData(GoogleSatellite(zoom, random.Next(0, Convert.ToInt32(Math.Pow(2, 17 - zoom)) - 1), random.Next(0, Convert.ToInt32(Math.Pow(2, 17 - zoom)) - 1)))));
                        dummy.Dispose();
                    }
                    catch
                    {
                        // This is reached only when all three downloads or decodes have thrown.
                        // Exceptions are swallowed, so the caller sees only true or false.
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Extension по типу
        /// </summary>
        /// <param name="map_type"></param>
        /// <returns></returns>
        public string ExtByType(string map_type)
        {
            // Maps a layer code to the file extension used for saved tiles. It must be kept in
            // step with MapByType when a layer is added. Exact codes are tested first and prefix
            // families after, so a new code that happens to start with a listed prefix (for
            // example "iR...") takes that family's extension. Codes that MapByType accepts but
            // this list lacks, such as "iT", "iASKt" or "iGESO...", fall through to ".err".
            if (map_type == "iM")
                return ".png";
            else if (map_type == "iS")
                return ".jpg";
            else if (map_type == "iST")
                return ".jpg";
            else if (map_type == "iMabc")
                return ".png";
            else if (map_type == "iMSNm")
                return ".png";
            else if (map_type == "iMSNmH")
                return ".jpg";
            else if (map_type == "iMSNh")
                return ".jpg";
            else if (map_type == "iMSNs")
                return ".jpg";
            else if (map_type == "iASKm")
                return ".png";
            else if (map_type == "iASKp")
                return ".jpg";
            else if (map_type == "iASKs")
                return ".jpg";
            else if (map_type == "iYs")
                return ".jpg";
            else if (map_type == "iYm")
                return ".png";
            else if (map_type == "iBAIDUm")
                return ".png";
            else if (map_type == "iMAP2GOm")
                return ".png";
            else if (map_type == "iMoon")
                return ".jpg";
            else if (map_type == "iMarsE")
                return ".jpg";
            else if (map_type == "iMarsV")
                return ".jpg";
            else if (map_type == "iMarsI")
                return ".jpg";
            else if (map_type == "iOSM")
                return ".png";
            else if (map_type == "iOSMdev")
                return ".png";
            else if (map_type == "itCM")
                return ".jpg";
            else if (map_type == "itP")
                return ".jpg";
            else if (map_type == "itB")
                return ".png";
            else if (map_type.StartsWith("iR"))
                return ".png";
            else if (map_type == "iMetroNY")
                return ".png";
            else if (map_type.StartsWith("iMETRO"))
                return ".png";
            else if (map_type.StartsWith("iUB"))
                return ".png";
            else if (map_type.StartsWith("iUSGS"))
                return ".jpg";
            else if (map_type.StartsWith("iFM"))
                return ".png";
            else if (map_type.StartsWith("iSubNY"))
                return ".png";
            else if (map_type.StartsWith("iMC"))
                return "." + map_type.Substring(3, 3);
            else if (map_type.StartsWith("iSI"))
                return "." + map_type.Substring(3, 3);
            else if (map_type == "iIRtopo")
                return ".jpg";
            else if (map_type == "iToporama")
                return ".png";
            else if (map_type.StartsWith("iNASA"))
                return ".jpg";
            else if (map_type.StartsWith("iWMS$$$png"))
                return ".png";
            else if (map_type.StartsWith("iWMS$$$jpeg"))
                return ".jpg";
            else if (map_type == "iShadedRelief")
                return ".jpg";
            else if (map_type.StartsWith("iCUSTOMpng"))
                return ".png";
            else if (map_type.StartsWith("iCUSTOMjpg"))
                return ".jpg";
            else
                return ".err";
        }
        /// <summary>
        /// Случайная часть адреса в Гугле
        /// </summary>
        /// <returns></returns>
        private string RandomGoogle()
        {
            // Next(-1, 3) returns -1, 0, 1 or 2, and -1 becomes an empty string. The host prefix
            // therefore varies among "mt", "mt0", "mt1" and "mt2" (or "kh", "kh0" and so on),
            // which spreads requests over several server names.
            return random.Next(-1, 3).ToString().Replace("-1", "");
        }
        /// <summary>
        /// Случайная часть адреса в МСН
        /// </summary>
        /// <returns></returns>
        private string RandomMSN()
        {
            // Returns "0", "1" or "2", because the upper bound of Next is exclusive.
            return random.Next(0, 3).ToString();
        }
        /// <summary>
        /// Случайная часть адреса в Аске
        /// </summary>
        /// <returns></returns>
        private string RandomAsk()
        {
            // Returns "1", "2" or "3".
            return random.Next(1, 4).ToString();
        }
        /// <summary>
        /// Выбор по типу слоя
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="map_type"></param>
        /// <returns></returns>
        public string MapByType(int zoom, int x, int y, string map_type)
        {
            // Dispatches a layer code to its URL builder. Order matters: exact codes are checked
            // before the prefix families, and the first match wins. Parameters are cut from fixed
            // offsets in the code: "iR" + city (from index 2), "iMC"/"iSI" + 3-letter extension +
            // folder (from index 6), "iNASA" + layer (from index 5), "iCUSTOM" + 6 more characters
            // + template (from index 13), and "iGESO" + 3-letter extension + folder (from index
            // 8). Codes too short for their offsets make Substring throw. Unknown codes return
            // "about:null".
            if (map_type == "iM")
                return GoogleMap(zoom, x, y);
            else if (map_type == "iS")
                return GoogleSatellite(zoom, x, y);
            else if (map_type == "iST")
                return GoogleSatellite(zoom, x, y);
            else if (map_type == "iMabc")
                return MapABC(zoom, x, y);
            else if (map_type == "iMSNm")
                return MSNMap(zoom, x, y);
            else if (map_type == "iMSNmH")
                return MSNMapHill(zoom, x, y);
            else if (map_type == "iMSNh")
                return MSNHybrid(zoom, x, y);
            else if (map_type == "iMSNs")
                return MSNSatellite(zoom, x, y);
            else if (map_type == "iASKm")
                return AskMap(zoom, x, y);
            else if (map_type == "iASKp")
                return AskPhysical(zoom, x, y);
            else if (map_type == "iASKs")
                return AskSatellite(zoom, x, y);
            else if (map_type == "iYs")
                return YahooSatellite(zoom, x, y);
            else if (map_type == "iYm")
                return YahooMap(zoom, x, y);
            else if (map_type == "iBAIDUm")
                return BaiduMap(zoom, x, y);
            else if (map_type == "iMAP2GOm")
                return Map2goMap(zoom, x, y);
            else if (map_type == "iMoon")
                return GoogleMoon(zoom, x, y);
            else if (map_type == "iMarsE")
                return GoogleMarsElevation(zoom, x, y);
            else if (map_type == "iMarsV")
                return GoogleMarsVisible(zoom, x, y);
            else if (map_type == "iMarsI")
                return GoogleMarsInfraRed(zoom, x, y);
            else if (map_type == "iOSM")
                return OpenStreetMap(zoom, x, y);
            else if (map_type == "iOSMdev")
                return OpenStreetMapDev(zoom, x, y);
            else if (map_type == "itCM")
                return ThaiChangMai(zoom, x, y);
            else if (map_type == "itP")
                return ThaiPhuket(zoom, x, y);
            else if (map_type == "itB")
                return ThaiBangkok(zoom, x, y);
            else if (map_type.StartsWith("iR"))
                return Rambler(zoom, x, y, map_type.Substring(2, map_type.Length - 2));
            else if (map_type == "iMetroNY")
                return MetroNY(zoom, x, y);
            else if (map_type == "iMETROdc")
                return MetroDC(zoom, x, y);
            else if (map_type == "iMETROboston")
                return MetroBoston(zoom, x, y);
            else if (map_type == "iMETROphilly")
                return MetroPhilly(zoom, x, y);
            else if (map_type == "iMETROchicago")
                return MetroChicago(zoom, x, y);
            else if (map_type == "iUBsu")
                return MetroBerlinSU(zoom, x, y);
            else if (map_type == "iUBstr")
                return MetroBerlinStr(zoom, x, y);
            else if (map_type == "iUSGStopo")
                return USGS(zoom, x, y, "DRG");
            else if (map_type == "iUSGSortho")
                return USGS(zoom, x, y, "DOQ");
            else if (map_type == "iUSGSuortho")
                return USGS(zoom, x, y, "UrbanArea");
            else if (map_type == "iFMnpe")
                return FreemapNPE(zoom, x, y);
            else if (map_type == "iFMnpeGPS")
                return FreemapNPEgps(zoom, x, y);
            else if (map_type == "iSubNY")
                return GypsyMapsNY(zoom, x, y, "subway");
            else if (map_type == "iSubNYbus")
                return GypsyMapsNY(zoom, x, y, "bus");
            else if (map_type.StartsWith("iMC"))
                return MapCruncher(zoom, x, y, map_type.Substring(6, map_type.Length - 6));
            else if (map_type.StartsWith("iSI"))
                return Site(zoom, x, y, map_type.Substring(6, map_type.Length - 6), map_type.Substring(3, 3));
            else if (map_type == "iIRtopo")
                return RussianTopo(zoom, x, y);
            else if (map_type == "iToporama")
                return Toporama(zoom, x, y);
            else if (map_type.StartsWith("iNASA"))
                return NASA(zoom, x, y, map_type.Substring(5, map_type.Length - 5));
            else if (map_type.StartsWith("iWMS"))
                return WMS(zoom, x, y, map_type);
            else if (map_type == "iShadedRelief")
                return ShadedRelief(zoom, x, y);
            else if (map_type == "Google Hybrid" || map_type == "iT")
                return GoogleTransparent(zoom, x, y);
            else if (map_type == "Ask Hybrid" || map_type == "iASKt")
                return AskTransparent(zoom, x, y);
            else if (map_type == "Yahoo Hybrid")
                return YahooTransparent(zoom, x, y);
            else if (map_type.StartsWith("iCUSTOM"))
                return CustomURL(zoom, x, y, map_type.Substring(13, map_type.Length - 13));
            else if (map_type.StartsWith("iGESO"))
                return GoogleEarthSuperOverlay(zoom, x, y, map_type.Substring(8, map_type.Length - 8), map_type.Substring(5, 3));
            else
                return "about:null";
        }
        /// <summary>
        /// Google Maps
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleMap(int zoom, int x, int y)
        {
            // Plain x, y and zoom query parameters are used here with no quadrant string. The host
            // number comes from RandomGoogle.
            return "http://mt" + RandomGoogle() + ".google.com/mt?n=404&v=" + iMversion + "&x=" + x.ToString() + "&y=" + y.ToString() + "&zoom=" + zoom.ToString();
        }
        /// <summary>
        /// Google Maps прозрачный
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleTransparent(int zoom, int x, int y)
        {
            // Same form as GoogleMap but with iTversion. MapByType reaches it through either
            // "Google Hybrid" or "iT".
            return "http://mt" + RandomGoogle() + ".google.com/mt?n=404&v=" + iTversion + "&x=" + x.ToString() + "&y=" + y.ToString() + "&zoom=" + zoom.ToString();
        }
        /// <summary>
        /// Google Satellite
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleSatellite(int zoom, int x, int y)
        {
            // Unlike GoogleMap, this layer addresses the tile by its quadrant string from
            // CoordsToKeyhole. Example: zoom 15, x=3, y=1 gives t=trs.
            return "http://kh" + RandomGoogle() + ".google.com/kh?n=404&v=" + iSversion + "&t=" + CoordsToKeyhole(x, y, zoom);
        }
        /// <summary>
        /// Google Moon
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleMoon(int zoom, int x, int y)
        {
            // Uses a fixed version and no random host, and addresses the tile by its quadrant
            // string.
            return "http://moon.google.com/kh?v=2&t=" + CoordsToKeyhole(x, y, zoom);
        }
        /// <summary>
        /// Google Mars Elevation
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleMarsElevation(int zoom, int x, int y)
        {
            // The three Mars builders differ only in the ov value and share the quadrant
            // addressing of CoordsToKeyhole.
            return "http://kh.google.com/movl?ov=52&t=" + CoordsToKeyhole(x, y, zoom);
        }
        /// <summary>
        /// Google Mars Visible
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleMarsVisible(int zoom, int x, int y)
        {
            return "http://kh.google.com/movl?ov=50&t=" + CoordsToKeyhole(x, y, zoom);
        }
        /// <summary>
        /// Google Mars Infra Red
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string GoogleMarsInfraRed(int zoom, int x, int y)
        {
            return "http://kh.google.com/movl?ov=51&t=" + CoordsToKeyhole(x, y, zoom);
        }
        /// <summary>
        /// MSN обычная
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MSNMap(int zoom, int x, int y)
        {
            // The quadrant digit string names the tile. Example: zoom 15, x=3, y=1 gives "13", so
            // the path ends in "r13.png?g=72".
            string s = CoordsToMSN(x, y, zoom);
            return "http://r" + RandomMSN() + ".ortho.tiles.virtualearth.net/tiles/r" + s + ".png?g=72";
        }
        /// <summary>
        /// MSN обычная, с тенями
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MSNMapHill(int zoom, int x, int y)
        {
            // Same tile key as MSNMap, with a different file type and a shading option in the
            // query.
            string s = CoordsToMSN(x, y, zoom);
            return "http://r" + RandomMSN() + ".ortho.tiles.virtualearth.net/tiles/r" + s + ".jpeg?g=72&shading=hill";
        }
        /// <summary>
        /// MSN гибрид
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MSNHybrid(int zoom, int x, int y)
        {
            // The host letter and the path letter ("h" here) select the layer. The host number
            // comes from RandomMSN.
            string s = CoordsToMSN(x, y, zoom);
            return "http://h" + RandomMSN() + ".ortho.tiles.virtualearth.net/tiles/h" + s + ".jpeg?g=72";
        }
        /// <summary>
        /// MSN спутник
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MSNSatellite(int zoom, int x, int y)
        {
            // Satellite variant that uses "a" in both the host and the path.
            string s = CoordsToMSN(x, y, zoom);
            return "http://a" + RandomMSN() + ".ortho.tiles.virtualearth.net/tiles/a" + s + ".jpeg?g=72";
        }
        /// <summary>
        /// Вычисление тайла MSN из координат и зума
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        private string CoordsToMSN(int x, int y, int zoom)
        {
            // Builds the same quadrant string as CoordsToKeyhole, then drops the leading 't' and
            // maps q, r, t, s to 0, 1, 2, 3. Example: zoom 15, x=3, y=1 gives "trs", which becomes
            // "rs" and then "13". The Replace calls run in sequence, and none of the digits they
            // produce is itself replaced later, so the order is harmless.
            string result = CoordsToKeyhole(x, y, zoom);
            result = result.Substring(1, result.Length - 1);
            result = result
                .Replace("q", "0")
                .Replace("r", "1")
                .Replace("t", "2")
                .Replace("s", "3");
            return result;
        }
        /// <summary>
        /// Вычисление тайла Keyhole из координат и зума
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public string CoordsToKeyhole(int x, int y, int zoom)
        {
            // Writes one letter per level, 17 - zoom letters in all, by taking the lowest bit of x
            // and y at each step and putting the letter in front, so the first letter belongs to
            // the coarsest level. Example: zoom 15, x=3, y=1: the first step has bits (1,1) and
            // gives "s", leaving x=1, y=0; the second step has bits (1,0) and gives "r"; the
            // result is "trs". Bits of x or y above the level count are ignored. At zoom 17 or
            // higher the loop does not run and the result is just "t".
            string s = "";
            double myX, myY;
            myX = x;
            myY = y;
            for (int i = 17; i > zoom; i--)
            {
                // For a negative coordinate the remainder is -1, and getKeyholeDirection returns
                // "" for it, so that level adds no letter and the string comes out shorter.
                double digitX = fmod(myX, 2);
                myX = (Math.Floor(myX / 2));
                double digitY = fmod(myY, 2);
                myY = (Math.Floor(myY / 2));
                // Prepending, rather than appending, puts the most significant bit pair first.
                s = getKeyholeDirection(digitX, digitY) + s;
            }
            // The leading 't' is part of the key; CoordsToMSN and CustomURL strip it when they
            // need digits.
            return 't' + s;
        }
        /// <summary>
        /// fmod для MSN
        /// </summary>
        /// <param name="myX"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        private double fmod(double myX, int i)
        {
            // The C# % operator keeps the sign of the dividend, so -3 % 2 is -1, not 1. That is
            // why negative inputs give no direction letter.
            return (myX % i);
        }
        /// <summary>
        /// Часть Kеyhole
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string getKeyholeDirection(double x, double y)
        {
            // Bit pair to letter: (x=0,y=0) gives q, (1,0) gives r, (0,1) gives t and (1,1) gives
            // s. Any other pair, which only happens for negative remainders, gives an empty
            // string.
            if (x == 1)
            {
                if (y == 1)
                {
                    return "s";
                }
                if (y == 0)
                {
                    return "r";
                }
            }
            else
                if (x == 0)
                {
                    if (y == 1)
                    {
                        return "t";
                    }
                    if (y == 0)
                    {
                        return "q";
                    }
                }
            return "";
        }
        /// <summary>
        /// Ask карта
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string AskMap(int zoom, int x, int y)
        {
            // ChunkSize2 is the number of tiles per side at this zoom, and subtracting half of it
            // moves the origin to the middle of the grid. Example: zoom 15 gives 4 tiles per side,
            // so x=3 becomes 1 and z is 17. At zoom 17 the half is 0 because of integer division.
            // Three other Ask builders repeat the same arithmetic.
            int ChunkSize2 = Convert.ToInt32(Math.Pow(2, 17 - zoom));
            int z = zoom + 2;
            int Xchunk = x - (ChunkSize2 / 2);
            int Ychunk = y - (ChunkSize2 / 2);

            return "http://mapstatic" + RandomAsk() + ".ask.com/map/" + z.ToString() + "/" + Xchunk.ToString() + "/" + Ychunk.ToString();
        }
        /// <summary>
        /// Ask карта с рельефом
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string AskPhysical(int zoom, int x, int y)
        {
            // Same centred indices as AskMap, using the "phy" path.
            int ChunkSize2 = Convert.ToInt32(Math.Pow(2, 17 - zoom));
            int z = zoom + 2;
            int Xchunk = x - (ChunkSize2 / 2);
            int Ychunk = y - (ChunkSize2 / 2);

            return "http://mapstatic" + RandomAsk() + ".ask.com/phy/" + z.ToString() + "/" + Xchunk.ToString() + "/" + Ychunk.ToString();
        }
        /// <summary>
        /// Ask гибрид
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string AskTransparent(int zoom, int x, int y)
        {
            // Same centred indices, using the "mapt" path. MapByType reaches it through "Ask
            // Hybrid" or "iASKt".
            int ChunkSize2 = Convert.ToInt32(Math.Pow(2, 17 - zoom));
            int z = zoom + 2;
            int Xchunk = x - (ChunkSize2 / 2);
            int Ychunk = y - (ChunkSize2 / 2);

            return "http://mapstatic" + RandomAsk() + ".ask.com/mapt/" + z.ToString() + "/" + Xchunk.ToString() + "/" + Ychunk.ToString();
        }
        /// <summary>
        /// Ask спутник
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string AskSatellite(int zoom, int x, int y)
        {
            // Same centred indices, using the "sat" path.
            int ChunkSize2 = Convert.ToInt32(Math.Pow(2, 17 - zoom));
            int z = zoom + 2;
            int Xchunk = x - (ChunkSize2 / 2);
            int Ychunk = y - (ChunkSize2 / 2);

            return "http://mapstatic" + RandomAsk() + ".ask.com/sat/" + z.ToString() + "/" + Xchunk.ToString() + "/" + Ychunk.ToString();
        }
        /// <summary>
        /// Yahoo спутник
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string YahooSatellite(int zoom, int x, int y)
        {
            // The level is zoom + 1, and y is flipped around the middle of the grid: yyahoo =
            // 2^(16-zoom) - y - 1. Example: at zoom 15, y=0 gives 1 and y=1 gives 0, while y
            // values in the lower half become negative.
            int z = zoom + 1;
            int xyahoo = x;
            int yyahoo = Convert.ToInt32(Math.Pow(2, 16 - zoom)) - y - 1;
            return "http://us.maps3.yimg.com/aerial.maps.yimg.com/img?&v=" + iYsatV + "&t=a&x=" + xyahoo.ToString() + "&y=" + yyahoo.ToString() + "&z=" + z.ToString();
        }
        /// <summary>
        /// Yahoo обычная
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string YahooMap(int zoom, int x, int y)
        {
            // Same level shift and y flip as YahooSatellite, with no version parameter.
            int z = zoom + 1;
            int xyahoo = x;
            int yyahoo = Convert.ToInt32(Math.Pow(2, 16 - zoom)) - y - 1;
            return "http://maps.yimg.com/tile.in.maps.yahoo.com/tile?x=" + xyahoo.ToString() + "&y=" + yyahoo.ToString() + "&z=" + z.ToString();
        }
        /// <summary>
        /// Yahoo гибрид
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string YahooTransparent(int zoom, int x, int y)
        {
            // Same level shift and y flip, on the "aerial" tile path.
            int z = zoom + 1;
            int xyahoo = x;
            int yyahoo = Convert.ToInt32(Math.Pow(2, 16 - zoom)) - y - 1;
            return "http://maps.yimg.com/aerial.in.maps.yahoo.com/tile?x=" + xyahoo.ToString() + "&y=" + yyahoo.ToString() + "&z=" + z.ToString();
        }
        /// <summary>
        /// Baidu обычная
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string BaiduMap(int zoom, int x, int y)
        {
            // The level a is 14 - zoom, and y is flipped as in the Yahoo builders, because 2^(a+2)
            // equals 2^(16-zoom).
            int a = 14 - zoom;
            int bxx = x;
            int byy = Convert.ToInt32(Math.Pow(2, a + 2)) - y - 1;

            // Tiles are grouped into square folders of t per side: 10, or 50 when a is 9 or more
            // (zoom 5 or lower). Example with t=10: x=23 goes to folder 2 with local index 3.
            // Integer division truncates toward zero, so negative indices give negative folders
            // and negative remainders.
            int t = 10; if (a >= 9) t = 50;
            int btx = bxx / t;
            int bty = byy / t;
            bxx -= ((btx) * t);
            byy -= ((bty) * t);

            // Only the level text "-1" (zoom 15) is rewritten as "W". Other negative levels keep
            // their minus sign.
            return "http://mappng.baidu.com/maplite/mapbank/baidu/" + a.ToString().Replace("-1", "W") + "/" + btx.ToString() + "_" + bty.ToString() + "/" + bxx.ToString() + "_" + byy.ToString() + ".png";
        }
        /// <summary>
        /// Go2Map обычная 
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string Map2goMap(int zoom, int x, int y)
        {
            // y is flipped as in the Yahoo builders, and the level in the path is 711 + zoom.
            int yyy = Convert.ToInt32(Math.Pow(2, 16 - zoom)) - y - 1;
            int Z2 = 711 + zoom;

            // Tiles are grouped into folders of 200. Integer division truncates toward zero, so
            // negative indices not on a folder edge are stepped down by one. Example: x=-1 gives
            // folder -1 instead of 0, and x=-200 stays in folder -1.
            int n1 = x / 200;
            int m1 = yyy / 200;
            if (x < 0 && x % 200 != 0) n1--;
            if (yyy < 0 && yyy % 200 != 0) m1--;

            // Every minus sign in the folder and file parts becomes "M", so x=-5 is written as
            // "M5".
            return "http://pic1.go2map.com/seamless/0/174/" + Z2.ToString() + "/" + n1.ToString().Replace("-", "M") + "/" + m1.ToString().Replace("-", "M") + "/" + x.ToString().Replace("-", "M") + "_" + yyy.ToString().Replace("-", "M") + ".GIF";
        }
        /// <summary>
        /// OpenStreetMap обычная 
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string OpenStreetMap(int zoom, int x, int y)
        {
            // The level is 17 - zoom, so zoom 17 is level 0 and zoom 5 is level 12. x and y are
            // passed unchanged.
            return "http://tile.openstreetmap.org/" + (17 - zoom).ToString() + "/" + x.ToString() + "/" + y.ToString() + ".png";
        }
        /// <summary>
        /// Тестовый сервер OpenStreetMap
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string OpenStreetMapDev(int zoom, int x, int y)
        {
            // Same level and path layout as OpenStreetMap, on another host.
            return "http://tiles-dev.example/Tiles/tile.php/" + (17 - zoom).ToString() + "/" + x.ToString() + "/" + y.ToString() + ".png";
        }
        /// <summary>
        /// Thailand Chiang Mai
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string ThaiChangMai(int zoom, int x, int y)
        {
            // Here zoom is used directly, not as 17 - zoom. It appears both as a folder and inside
            // the file name.
            return "http://www.thaitcc.ws/CMD_MEDIA/Chiang%20Mai/0/" + zoom.ToString() + "/" + x.ToString() + "_" + y.ToString() + "_" + zoom.ToString() + ".jpg";
        }
        /// <summary>
        /// Thailand Phuket
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string ThaiPhuket(int zoom, int x, int y)
        {
            // Same layout as ThaiChangMai, for another city folder.
            return "http://www.thaitcc.ws/CMD_MEDIA/Phuket/0/" + zoom.ToString() + "/" + x.ToString() + "_" + y.ToString() + "_" + zoom.ToString() + ".jpg";
        }
        /// <summary>
        /// Thailand Bangkok
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string ThaiBangkok(int zoom, int x, int y)
        {
            // This layer uses the inverted level 17 - zoom in the file name.
            return "http://www.moffle.com/img/" + x.ToString() + "_" + y.ToString() + "_" + (17 - zoom).ToString() + ".png";
        }
        /// <summary>
        /// MapABC
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MapABC(int zoom, int x, int y)
        {
            // Same query layout as GoogleMap, with the iMabcversion string.
            return "http://mapgoogle.mapabc.com/googlechina/maptile?v=" + iMabcversion + "&x=" + x.ToString() + "&y=" + y.ToString() + "&zoom=" + zoom.ToString();
        }
        /// <summary>
        /// Rambler
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public string Rambler(int zoom, int x, int y, string city)
        {
            // The level is written as 2^zoom padded to 8 digits, followed by "000". Example: zoom
            // 3 gives "00000008000". x and y are padded to 6 digits, so x=12, y=7 ends in
            // "000007/000012000007.png".
            int dzoom = Convert.ToInt32(Math.Pow(2, zoom));
            return "http://nakarte.rambler.ru/" + city + "/tiles/" + city + "_ru/" + dzoom.ToString("00000000") + "000/" + y.ToString("000000") + "/" + x.ToString("000000") + y.ToString("000000") + ".png";
        }
        /// <summary>
        /// OnNYTurf
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroNY(int zoom, int x, int y)
        {
            // Plain x, y and zoom query parameters, as in the other metro builders.
            return "http://www.onnyturf.com/subway/maps/subway/onnyturf_only.php?x=" + x + "&y=" + y + "&zoom=" + zoom;
        }
        /// <summary>
        /// Plazes MetroDC
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroDC(int zoom, int x, int y)
        {
            // The four metromapr builders differ only in the map parameter.
            return "http://metromapr.com/MapFiles2.aspx?x=" + x + "&y=" + y + "&zoom=" + zoom + "&map=DCMetro";
        }
        /// <summary>
        /// Plazes MetroBoston
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroBoston(int zoom, int x, int y)
        {
            // Boston variant of MetroDC.
            return "http://metromapr.com/MapFiles2.aspx?x=" + x + "&y=" + y + "&zoom=" + zoom + "&map=BostonT";
        }
        /// <summary>
        /// Plazes MetroPhilly
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroPhilly(int zoom, int x, int y)
        {
            // Philadelphia variant of MetroDC.
            return "http://metromapr.com/MapFiles2.aspx?x=" + x + "&y=" + y + "&zoom=" + zoom + "&map=Philadelphia";
        }
        /// <summary>
        /// Plazes MetroChicago
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroChicago(int zoom, int x, int y)
        {
            // Chicago variant of MetroDC.
            return "http://metromapr.com/MapFiles2.aspx?x=" + x + "&y=" + y + "&zoom=" + zoom + "&map=Chicago";
        }
        /// <summary>
        /// Uberbahn SU-Bahn
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroBerlinSU(int zoom, int x, int y)
        {
            // Plain x, y, zoom query, using the metro page.
            return "http://www.uberbahn.com/tiles/metro.php?x=" + x + "&y=" + y + "&zoom=" + zoom;
        }
        /// <summary>
        /// Uberbahn Straßenbahn
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string MetroBerlinStr(int zoom, int x, int y)
        {
            // Same as MetroBerlinSU, using the tram page.
            return "http://www.uberbahn.com/tiles/tram.php?x=" + x + "&y=" + y + "&zoom=" + zoom;
        }
        /// <summary>
        /// USGS
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public string USGS(int zoom, int x, int y, string layer)
        {
            // The bounding box comes from the tile's two opposite corners, (x, y) and (x+1, y+1).
            // Each corner is converted by getLatLong into longitude (index 0) and latitude (index
            // 1).
            decimal[] from = LLXY.getLatLong(x, y, zoom);
            decimal latF = from[1];
            decimal lonF = from[0];
            decimal[] to = LLXY.getLatLong(x + 1, y + 1, zoom);
            decimal latT = to[1];
            decimal lonT = to[0];

            // BBOX is written as longitude of (x,y), latitude of (x+1,y+1), longitude of
            // (x+1,y+1), latitude of (x,y), and the image size is fixed at 256 by 256. The layer
            // argument comes from MapByType as DRG, DOQ or UrbanArea.
            return "http://www.terraserver-usa.com/ogcmap6.ashx?&REQUEST=GetMap&SERVICE=WMS&reaspect=false&VERSION=1.1.1&LAYERS=" + layer + "&STYLES=default&FORMAT=image/jpeg&BGCOLOR=0xFFFFFF&TRANSPARENT=TRUE&SRS=EPSG:4326&BBOX=" + lonF.ToString() + "," + latT.ToString() + "," + lonT.ToString() + "," + latF.ToString() + "&WIDTH=256&HEIGHT=256&GroupName=DRG";
        }
        /// <summary>
        /// FreemapNPE
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string FreemapNPE(int zoom, int x, int y)
        {
            // Converts the tile's two corners to doubles so they can be projected by LLtoNEjs.
            decimal[] from = LLXY.getLatLong(x, y, zoom);
            double latF = Convert.ToDouble(from[1]);
            double lonF = Convert.ToDouble(from[0]);
            decimal[] to = LLXY.getLatLong(x + 1, y + 1, zoom);
            double latT = Convert.ToDouble(to[1]);
            double lonT = Convert.ToDouble(to[0]);
            // The corners are crossed: latitude of one corner is paired with longitude of the
            // other. Both points are projected relative to the shared centre latC/lonC. Index 0 of
            // the result is used as the east value and index 1 as the north value.
            int[] p1 = LLXY.LLtoNEjs(latF, lonT, latC, lonC);
            int e1 = p1[0]; int n1 = p1[1];
            int[] p2 = LLXY.LLtoNEjs(latT, lonF, latC, lonC);
            int e2 = p2[0]; int n2 = p2[1];

            // BBOX lists the second projected point first, then the first, each as east then
            // north.
            return "http://freemap-dev.example/openpaths/freemap.php?LAYERS=npe&SERVICE=WMS&VERSION=1.1.1&REQUEST=GetMap&STYLES=&EXCEPTIONS=application/vnd.ogc.se_inimage&FORMAT=image/jpeg&SRS=EPSG:4326&BBOX=" + e2.ToString() + "," + n2.ToString() + "," + e1.ToString() + "," + n1.ToString() + "&WIDTH=256&HEIGHT=256";
        }
        /// <summary>
        /// FreemapNPE враньё со старыми GPS
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string FreemapNPEgps(int zoom, int x, int y)
        {
            // Same corner lookup as FreemapNPE.
            decimal[] from = LLXY.getLatLong(x, y, zoom);
            double latF = Convert.ToDouble(from[1]);
            double lonF = Convert.ToDouble(from[0]);
            decimal[] to = LLXY.getLatLong(x + 1, y + 1, zoom);
            double latT = Convert.ToDouble(to[1]);
            double lonT = Convert.ToDouble(to[0]);
            // Unlike FreemapNPE, each point is projected relative to itself rather than to
            // latC/lonC, so this builder does not depend on the centre fields.
            int[] p1 = LLXY.LLtoNEjs(latF, lonT, latF, lonT);
            int e1 = p1[0]; int n1 = p1[1];
            int[] p2 = LLXY.LLtoNEjs(latT, lonF, latT, lonF);
            int e2 = p2[0]; int n2 = p2[1];

            // Same request form and BBOX order as FreemapNPE.
            return "http://freemap-dev.example/openpaths/freemap.php?LAYERS=npe&SERVICE=WMS&VERSION=1.1.1&REQUEST=GetMap&STYLES=&EXCEPTIONS=application/vnd.ogc.se_inimage&FORMAT=image/jpeg&SRS=EPSG:4326&BBOX=" + e2.ToString() + "," + n2.ToString() + "," + e1.ToString() + "," + n1.ToString() + "&WIDTH=256&HEIGHT=256";
        }
        /// <summary>
        /// Случайный сервер для GypsyMaps
        /// </summary>
        /// <returns></returns>
        private string RandomGypsy()
        {
            // Next(-1, 3) gives -1, 0, 1 or 2. -1 selects the "www" host, and the others give
            // "ts0", "ts1" or "ts2".
            int r = random.Next(-1, 3);
            if (r == -1)
                return "www";
            else
                return "ts" + r.ToString();
        }
        /// <summary>
        /// GypsyMaps
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GypsyMapsNY(int zoom, int x, int y, string type)
        {
            // type is "subway" or "bus", chosen by MapByType.
            return "http://" + RandomGypsy() + ".gypsymaps.com/tiles/" + type + "/?x=" + x.ToString() + "&y=" + y.ToString() + "&zoom=" + zoom.ToString();
        }
        /// <summary>
        /// Программа MapCruncher
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="map_dir"></param>
        /// <returns></returns>
        public string MapCruncher(int zoom, int x, int y, string map_dir)
        {
            // Gives a local path, not a web address: the folder, a backslash, then the quadrant
            // digit string from CoordsToMSN. Example: zoom 15, x=3, y=1 gives folder\13.png.
            string qrts = CoordsToMSN(x, y, zoom);
            return map_dir + @"\" + qrts + ".png";
        }
        /// <summary>
        /// Стандартные картинки по 8 сайтам
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="map_dir"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        public string Site(int zoom, int x, int y, string map_dir, string ext)
        {
            // Local path laid out as folder\level\x\y.ext with level 17 - zoom. Example: zoom 15,
            // x=3, y=1, ext "jpg" gives folder\2\3\1.jpg.
            return map_dir + @"\" + (17 - zoom).ToString() + @"\" + x.ToString() + @"\" + y.ToString() + @"." + ext;
        }
        /// <summary>
        /// Области России
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string RussianTopo(int zoom, int x, int y)
        {
            // Same level/x/y layout as OpenStreetMap, with a .jpg file.
            return "http://topomaps.example/topomaps/tiles/" + (17 - zoom).ToString() + "/" + x.ToString() + "/" + y.ToString() + ".jpg";
        }
        /// <summary>
        /// Toporama - инициализация
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string Toporama(int zoom, int x, int y)
        {
            // Builds the URL in two stages. First it works out the tile's scale and centre and
            // asks the remote mapserver for a rendered page; then it pulls the image path out of
            // that page.
            decimal[] from = LLXY.getLatLong(x, y, zoom);
            double latF = Convert.ToDouble(from[1]);
            double lonF = Convert.ToDouble(from[0]);
            decimal[] to = LLXY.getLatLong(x + 1, y + 1, zoom);
            double latT = Convert.ToDouble(to[1]);
            double lonT = Convert.ToDouble(to[0]);
            // The scale doubles with each zoom step above 3. Example: zoom 5 gives 17000 * 4 =
            // 68000. Below zoom 3, Math.Pow returns a fraction that Convert.ToInt32 rounds to 0
            // (0.5 rounds to even), so the scale becomes 0.
            int scale = ToporamaBase * Convert.ToInt32(Math.Pow(2, (zoom - 3)));
            // The tile centre is the average of the two corners. ll2lcc takes longitude first and
            // returns the projected x and y.
            double lon = (lonF + lonT) / 2;
            double lat = (latF + latT) / 2;
            double[] Proj = ProjJS.ll2lcc(lon, lat);
            double ex = Proj[0];
            double ey = Proj[1];

            // Synchronous download through the shared WebClient. Network errors propagate to the
            // caller of MapByType.
            string mapr = wc.DownloadString("http://atlas.nrcan.gc.ca/cgi-bin/mapserv?map=/home/atlas/mapdata/english/toporama.map&map_web_template=/home/atlas/mapdata/to_zope_new.html&scale=" + scale.ToString() + "&mapxy=" + ex.ToString() + "%20" + ey.ToString() + "&layers=other_features%20million_grid%20t50k_grid%20grid_50k_3%20roads%20hydrography%20boundary%20builtup%20vegetation%20populated_places%20railway%20power_network%20manmade_features%20designated_areas%20water_features%20water_saturated_soils%20relief%20contours%20toponymy%20contour%20nodata_ntdb_50k%3F%3F%3F%3Fqt%3FA%F7%3F%3F%3F%FF%3F%3F&mapsize=256%20256");
            // Finds the first "image" in the page, skips to just past the next "/", then moves to
            // the following "/". Everything from that slash up to the first "." after it, plus 3
            // more characters, is taken as the path. Example: in "image/a/b.png" this yields
            // "/b.png". If "image" is missing, IndexOf returns -1, the next IndexOf call throws,
            // and the exception reaches the caller.
            int ixy = mapr.IndexOf("image");
            ixy = mapr.IndexOf("/", ixy) + 1;
            ixy = mapr.IndexOf("/", ixy);
            string finmap = "http://atlas.nrcan.gc.ca" + mapr.Substring(ixy, mapr.IndexOf(".", ixy) + 4 - ixy);
            return finmap;
        }
        /// <summary>
        /// Nasa Blue Marble
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public string NASA(int zoom, int x, int y, string layer)
        {
            // Same corner-based bounding box as USGS. The layer name comes from the layer code
            // after "iNASA".
            decimal[] from = LLXY.getLatLong(x, y, zoom);
            decimal latF = from[1];
            decimal lonF = from[0];
            decimal[] to = LLXY.getLatLong(x + 1, y + 1, zoom);
            decimal latT = to[1];
            decimal lonT = to[0];

            // BBOX order and the 256 by 256 size match USGS.
            return "http://onearth.jpl.nasa.gov/wms.cgi?request=GetMap&layers=" + layer + "&srs=EPSG:4326&format=image/jpeg&styles=&BBOX=" + lonF.ToString() + "," + latT.ToString() + "," + lonT.ToString() + "," + latF.ToString() + "&WIDTH=256&HEIGHT=256";
        }
        /// <summary>
        /// Любой WMS
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public string WMS(int zoom, int x, int y, string settings)
        {
            // settings is the whole layer code split on "$$$". The four fields after the first
            // marker are the image format, the server URL, the WMS version and the layers, and a
            // closing "$$$" must follow the layers. Example: "iWMS$$$png$$$U$$$1.1.1$$$L$$$" gives
            // png, U, 1.1.1 and L. A missing marker makes IndexOf return -1 and Substring throw.
            int startWMS;
            int endWMS;
            startWMS = settings.IndexOf("$$$") + 3;
            endWMS = settings.IndexOf("$$$", startWMS);
            string png = settings.Substring(startWMS, endWMS - startWMS);

            // Each later field starts 3 characters after the end of the previous one, skipping the
            // "$$$" marker.
            startWMS = endWMS + 3;
            endWMS = settings.IndexOf("$$$", startWMS);
            string url = settings.Substring(startWMS, endWMS - startWMS);

            startWMS = endWMS + 3;
            endWMS = settings.IndexOf("$$$", startWMS);
            string ver = settings.Substring(startWMS, endWMS - startWMS);

            startWMS = endWMS + 3;
            endWMS = settings.IndexOf("$$$", startWMS);
            string what = settings.Substring(startWMS, endWMS - startWMS);

            // Same corner-based bounding box as USGS.
            decimal[] from = LLXY.getLatLong(x, y, zoom);
            decimal latF = from[1];
            decimal lonF = from[0];
            decimal[] to = LLXY.getLatLong(x + 1, y + 1, zoom);
            decimal latT = to[1];
            decimal lonT = to[0];

            // The format field is written as "image/" + format, so "png" becomes image/png.
            // ExtByType reads the same field to choose .png or .jpg.
            return url
                + "?VERSION=" + ver
                + "&request=GetMap&layers=" + what
                + "&srs=EPSG:4326&format=image/" + png + "&styles=&BBOX=" + lonF.ToString() + "," + latT.ToString() + "," + lonT.ToString() + "," + latF.ToString() + "&WIDTH=256&HEIGHT=256";
        }
        /// <summary>
        /// Shaded Relief
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public string ShadedRelief(int zoom, int x, int y)
        {
            // Uses zoom directly in the file name, not 17 - zoom.
            return "http://www.andalucia-direct.com/googletiles/demo/tile_" + x.ToString() + "_" + y.ToString() + "_" + zoom.ToString() + ".jpg";
        }
        /// <summary>
        /// Произвольный URL
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public string CustomURL(int zoom, int x, int y, string url)
        {
            // Fills a user template. The placeholders are $x$, $y$, $z$, $17-z$ (inverted level),
            // $qrts$ (quadrant letters, including the leading t) and $0123$ (the same key as
            // digits). Example: zoom 15, x=3, y=1 gives $17-z$=2, $qrts$=trs and $0123$=13.
            string qrts = CoordsToKeyhole(x, y, zoom);
            // Same letter-to-digit conversion as CoordsToMSN.
            string s0123 = qrts.Substring(1, qrts.Length - 1)
                .Replace("q", "0")
                .Replace("r", "1")
                .Replace("t", "2")
                .Replace("s", "3");
            // $z$ is replaced before $17-z$. This is harmless because "$17-z$" does not contain
            // the sequence "$z$".
            url = url.Replace("$x$", x.ToString()).Replace("$y$", y.ToString()).Replace("$z$", zoom.ToString());
            url = url.Replace("$17-z$", (17 - zoom).ToString());
            url = url.Replace("$qrts$", qrts).Replace("$0123$", s0123);
            return url;
        }
        /// <summary>
        /// Для экспорта в кмл
        /// </summary>
        /// <param name="zoom"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="map_dir"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        private string GoogleEarthSuperOverlay(int zoom, int x, int y, string map_dir, string ext)
        {
            // Builds a relative path back up to the export root: one "../" for each value of i
            // from zoom in steps of 3 while i is 14 or less. Example: zoom 8 counts i = 8, 11, 14,
            // so it adds "../" three times. At zoom 15 or higher none are added.
            string up = "";
            for (int i = zoom; i <= 14; i += 3) up = "../" + up;
            // The path below the root is tiles/level/x/y.ext with level 17 - zoom. Example: zoom
            // 8, x=5, y=9, ext "png" gives ../../../tiles/9/5/9.png.
            return up + "tiles/" + (17 - zoom).ToString() + "/" + x.ToString() + "/" + y.ToString() + "." + ext;
        }
    }
}
