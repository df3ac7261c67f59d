using UnityEngine;
using System.IO;
using System.Net;
using System.Threading.Tasks;


public class script : MonoBehaviour
{
    #region variables (numeros y strings) 
    
    [Header("variables")]
    string rutaArchivo; //variable que guarda la ruta del archivo

    bool Conectado;
    #endregion
    #region (variables tiempos)

    //PARA ALMACENAR Y CAMBIAR

    public float tiempo3;
    public float tiempo3Archivo;
    public float tiempo4;
    public float tiempo4Archivo;
    public float tiempo5;
    public float tiempo5Archivo;
    public int ayudas;
    public int ayudasArchivo;

    #endregion


    #region (Inicial)
    /// <summary>
    /// The save file is read in Awake so the fields hold saved values before Start or Update of
    /// this object runs.
    /// </summary>
    void Awake()
    {
        rutaArchivo = Application.persistentDataPath + "/datos.dat"; //establecemos que la variable ruta sea igual a la ruta de donde queremos guardar nuestro archivo
        Cargar(); //cargamos el archivo antes de continuar
    }
    
    void Start () {
        ///Conexion
        CheckConection();
	}

    #endregion

    /// <summary>
    /// A lower time is better, so a time is written only when it drops below the stored one, while
    /// the hint count is written on any change. Only the first matching branch runs in a frame, so
    /// other changes are saved on later frames.
    /// </summary>
    void Update() 
    {
        if (tiempo3 < tiempo3Archivo)
        {
            tiempo3Archivo = tiempo3;
            Guardar();
        }
        else if (tiempo4 < tiempo4Archivo)
        {
            tiempo4Archivo = tiempo4;
            Guardar();
        }
        else if (tiempo5 < tiempo5Archivo)
        {
            tiempo5Archivo = tiempo5;
            Guardar();
        }

        else if (ayudas != ayudasArchivo)
        {
            ayudasArchivo = ayudas;
            Guardar();
        }

    }
    #region (para las reverga)

    /// <summary>
    /// The page is opened on another thread, so the game runs on meanwhile. Once the result is in,
    /// this schedules itself again 200 seconds later whatever it is. With no connection the
    /// game quits 5 seconds later. Invoke finds methods by name, so renaming CerrarJuego or
    /// CheckConection means changing these strings too.
    /// </summary>
    async void CheckConection()
    {
        //Chequea la conección (por picha no deja llamar a la funcion juntas)
        Conectado = await Task.Run(Internet);

        //Si no se detecta una buena conección
        if (!Conectado)
        {
            Invoke("CerrarJuego", 5f);
        }

        //esto para checar la consección nuevamente
        Invoke("CheckConection", 200f);

    }
    void CerrarJuego()
    {
        Application.Quit();
    }
    /// <summary>
    /// Any exception while opening the page counts as no connection.
    /// </summary>
    public bool Internet()
    {
        //Revisa la conección si si exite esto continua el codigo
        //caso contrario retorna FALSE
        try
        {
            //Este tranza que permite crear un stream con datos de funciones del sistema
            using WebClient client = new WebClient();
            Stream stream = client.OpenRead("http://www.google.com");
            stream.Close();
            return true;
        }
        //Esto se hace por si el try falla
        catch
        {
            return false;
        }
    }

    #endregion
    #region (GARD)
    /// <summary>
    /// File.Create truncates an existing file, so each save rewrites the whole record. The field
    /// order must match Cargar: three 4-byte floats, then a 4-byte int, for 16 bytes in all.
    /// </summary>
    public void Guardar() //metodo que guarda el archivo
    {

        FileStream stream = File.Create(rutaArchivo); //variable que asigna la ruta donde se guardara el archivo

        BinaryWriter bw = new BinaryWriter(stream); // escritor para guardar los datos

        DatosAGuardar datosAGuardar = new DatosAGuardar(); // creamos una variable del scripts DatosAGuardar

        datosAGuardar.Tiempo3Archivo = tiempo3Archivo;//el tiempo del archivo ser la variable del scrpt
        datosAGuardar.Tiempo4Archivo = tiempo4Archivo;
        datosAGuardar.Tiempo5Archivo = tiempo5Archivo;
        datosAGuardar.AyudasArchivo = ayudasArchivo;

        // guardamos las variables dentro del archivo
        bw.Write(datosAGuardar.Tiempo3Archivo);
        bw.Write(datosAGuardar.Tiempo4Archivo);
        bw.Write(datosAGuardar.Tiempo5Archivo);
        bw.Write(datosAGuardar.AyudasArchivo);

        bw.Close(); // cerramos la stream donde guardamos el archivo
    }
    #endregion
    #region (Load)
    private void Cargar()
    {
        //aqui el obejtivo es que antes de cargar la posición, miramos si el archivo existe (para no crear conflictos)
        if (File.Exists(rutaArchivo)) // si existe el archivo
        {
            // This reads in the same order Guardar writes. A file shorter than 16 bytes makes
            // ReadSingle or ReadInt32 throw.
            FileStream stream = File.Open(rutaArchivo, FileMode.Open); // creamos la variable stream para abrir el archivo en nuestra ruta

            using BinaryReader br = new BinaryReader(stream); // lector para leer los datos

            DatosAGuardar datosAGuardar = new DatosAGuardar(); //nuestro archivo lo haremos igual al scrpt
            datosAGuardar.Tiempo3Archivo = br.ReadSingle();
            datosAGuardar.Tiempo4Archivo = br.ReadSingle();
            datosAGuardar.Tiempo5Archivo = br.ReadSingle();
            datosAGuardar.AyudasArchivo = br.ReadInt32();

            //nuevamente estamos llevando la variable en este caso el tiempo t1 del arhichvo al script
            tiempo3Archivo = datosAGuardar.Tiempo3Archivo;
            tiempo4Archivo = datosAGuardar.Tiempo4Archivo;
            tiempo5Archivo = datosAGuardar.Tiempo5Archivo;
            
            tiempo3 = datosAGuardar.Tiempo3Archivo;
            tiempo4 = datosAGuardar.Tiempo4Archivo;
            tiempo5 = datosAGuardar.Tiempo5Archivo;
            ayudasArchivo = datosAGuardar.AyudasArchivo;
            ayudas = datosAGuardar.AyudasArchivo;
            br.Close(); //cerramos el stream
        }
        else
        {
            // With no save file, best times start at 100 and hints at 5, the same defaults as
            // DatosAGuardar.
            tiempo3 = 100;
            tiempo4 = 100;
            tiempo5 = 100;
            ayudas = 5;

            tiempo3Archivo = 100;
            tiempo4Archivo = 100;
            tiempo5Archivo = 100;
            ayudasArchivo = 5;
        }
    }
}


[System.Serializable]
class DatosAGuardar //creamos este script para poder tener la estructura de guardar y cargar un archivo, aqui es donde guardaremos las variables a guardar en el script
{
    public float Tiempo3Archivo = 100;
    public float Tiempo4Archivo = 100;
    public float Tiempo5Archivo = 100;
    public int AyudasArchivo = 5;
}
#endregion
