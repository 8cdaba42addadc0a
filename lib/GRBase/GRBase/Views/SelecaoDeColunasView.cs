/*
 * Shows one check box per DataGrid column, in display order, ticked when the column is visible. OK
 * applies the ticks as Visible or Collapsed, then saves every column through
 * PreferenciasDeColunasCache.Salva under the given key, with the header text as Nome plus
 * DisplayIndex and ActualWidth. Cancel closes without changing the grid.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Facilities.classes;

namespace GRBase.Views
{
    public class SelecaoDeColunasView : Window
    {
        public SelecaoDeColunasView(DataGrid grid, string chave)
        {
            Title = "Selecionar colunas";
            Width = 320;
            Height = 420;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            var colunas = grid.Columns.OrderBy(c => c.DisplayIndex).ToList();
            // marcas is built from colunas in the same order, so index i pairs each check box with
            // its column in the OK handler.
            var marcas = colunas.Select(c => new CheckBox { Content = c.Header?.ToString(), IsChecked = c.Visibility == Visibility.Visible, Margin = new Thickness(4, 2, 4, 2) }).ToList();
            var lista = new StackPanel();
            marcas.ForEach(m => lista.Children.Add(m));
            var btOk = new Button { Content = "OK", Width = 80, Margin = new Thickness(4), IsDefault = true };
            var btCancelar = new Button { Content = "Cancelar", Width = 80, Margin = new Thickness(4), IsCancel = true };
            btOk.Click += (s, e) =>
            {
                for (var i = 0; i < colunas.Count; i++)
                    colunas[i].Visibility = marcas[i].IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                // Visibility is read back right after it was set, so the saved Visivel matches the
                // boxes; a column with no header is saved with a null Nome.
                PreferenciasDeColunasCache.Salva(chave, colunas.Select(c => new PreferenciasDeColunasCache.Coluna
                    { Nome = c.Header?.ToString(), Visivel = c.Visibility == Visibility.Visible, Ordem = c.DisplayIndex, Largura = c.ActualWidth }).ToList());
                DialogResult = true;
            };
            var botoes = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            botoes.Children.Add(btOk);
            botoes.Children.Add(btCancelar);
            var painel = new DockPanel();
            DockPanel.SetDock(botoes, Dock.Bottom);
            painel.Children.Add(botoes);
            painel.Children.Add(new ScrollViewer { Content = lista, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = painel;
        }
    }
}
