/*
 * Nested field containers that describe recognized vehicles. Each RecVehicle combines a model
 * guess, a bounding box, a color, scene flags, a license plate and named lists of symbols.
 * Cutboard is the shared box type and is reused by LicensePlate and Symbol. Result keeps these in
 * a list, and its TransforCarId writes each NativeId.
 */
using System;
using System.Collections.Generic;

namespace GarlaVo.Model
{
    public class RecVehicle : BaseModel
    {
        public RecModel RecModel;
        public Cutboard Cutboard;
        public Color Color;
        public Scene Scene;
        public LicensePlate LicensePlate;
        public string NativeId;
        /// <summary>
        /// Maps a string key to a list of Symbol entries; it stays null until it is assigned, since
        /// no initializer creates the dictionary.
        /// </summary>
        private Dictionary<string, List<Symbol>> symbols;

        public Dictionary<string, List<Symbol>> Symbols { get => symbols; set => symbols = value; }
    }

    public class RecModel : BaseModel
    {
        public string Id;
        public int ModelId;
        public string Type;
        public int MainBrandId;
        public int SubBrandId;
        public int ModelYearId;
        public string MainBrand;
        public string ModelName;
        public string SubBrand;
        public string ModelYear;
        public double Confidence;
    }

    public class Cutboard:BaseModel
    {
        /// <summary>
        /// PosX and PosY, with Width and Height, give a box's position and size as doubles; the
        /// units are not set here.
        /// </summary>
        public double PosX;
        public double PosY;
        public double Width;
        public double Height;
    }

    public class Color:BaseModel
    {
        public string ColorName;
        public double Confidence;
    }

    public class Scene:BaseModel
    {
        public int IsHead;
        public int IsDay;
    }

    public class LicensePlate:BaseModel
    {
        public string PlateNum;
        public Cutboard Cutboard;
        public string Color;
        public int ColorId;
        public string Type;
        public double Confidence;
    }

    public class Symbol : BaseModel
    {
        private int symbolId;
        private string type;
        private double confidence;
        private Cutboard cutboard;

        public int SymbolId { get => symbolId; set => symbolId = value; }
        public string Type { get => type; set => type = value; }
        public double Confidence { get => confidence; set => confidence = value; }
        public Cutboard Cutboard { get => cutboard; set => cutboard = value; }
    }
}
