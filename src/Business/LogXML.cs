/*
 * Holds one log entry: odometer and speed readings, a timestamp, camera times and frame counts for
 * Frente and Tras, a GPS block and two coordinate pairs.
 */
using System;

namespace priveTia.Business;

public class LogXML
{
    public int Id { get; set; }
    public int Odometro { get; set; }
    public int Velocidade { get; set; }
    public decimal OdometroTrecho { get; set; }
    public int ExtLog { get; set; }
    public DateTime DataHora { get; set; }
    public int TempoLog { get; set; }
    /// <summary>
    /// These properties have struct types: entry.TmpCamera.Frente = x does not compile, so a change
    /// means assigning a whole new TempoCamera, FrameCamera or GPS value.
    /// </summary>
    public TempoCamera TmpCamera { get; set; }
    public FrameCamera FrmCamera { get; set; }
    public GPS GPS { get; set; }
    /// <summary>
    /// The GPRMC pair has unnamed items read as Item1 and Item2, while the GPGGA pair names its
    /// items Lon and then Lat.
    /// </summary>
    public (decimal, decimal) LonLatGPRMC { get; set; }
    public (decimal Lon, decimal Lat) LonLatGPGGA { get; set; }

    /// <summary>
    /// A copy of this entry; changing the copy leaves the entry as it is.
    /// </summary>
    public LogXML Copy() => (LogXML)MemberwiseClone();
}
public struct TempoCamera
{
    public decimal Frente { get; set; }
    public decimal Tras { get; set; }
}

public struct FrameCamera
{
    public int Frente { get; set; }
    public int Tras { get; set; }
}
public struct GPS
{
    public decimal Velocidade { get; set; }
    public int Odometro { get; set; }
    public decimal Y { get; set; }
    public decimal X { get; set; }
    public decimal Z { get; set; }
    public string Azi { get; set; }
    public int Erro { get; set; }
    public int Sat { get; set; }
    public string GPRMC { get; set; }
    public string GPGGA { get; set; }
    public string GPGSA { get; set; }
}
