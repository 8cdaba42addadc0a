// Part of the stand-in for the ERP server: client of the CFOPs by Id, answered in process by Servidor.ContabilidadeAPI.
using System.Collections.Generic;
using System.Linq;
using DataTransfer.DTO;
using Servidor;

namespace WebserviceClients.Services
{
    public static partial class ContabilidadeGerencial2
    {
        public static List<CfopDTO> ListaCfopsPorId(string sessionId, int[] ids) => Banco.Chama<List<CfopDTO>>(() => ContabilidadeAPI.ListaCfops().Where(c => ids.Contains(c.Id)).ToList());
    }
}
